/*
 * Holds the shared lifecycle of a timed minigame: setup, a one-second countdown, pausing, and
 * ending with a win, loss or skip. The result is reported through MinigameEnd callbacks together
 * with the house the game was started for. Subclasses set their type and minimum time, then call
 * setup. resetGame stores the house and, once setup has run, computes the time limit, starts the
 * countdown and blocks level interactions until endGame releases them.
 */
using UnityEngine;
using Screens.Levels.Managers;
using UnityEngine.UI;
using Common.Models;
using HackmeGameUtils;
using Common.Managers;

public class Minigame: MonoBehaviour
    {
        //base setup minigame
        public int minimumTime;
        public int maximumTime;

        protected MinigameType type;

        public GameObject closeButton;

        public MinigameEnd winMinigame;
        public MinigameEnd loseMinigame;
        public MinigameEnd skipMinigame;
        public MinigameEnd startMinigame;

        public Image bgImage;
        public GameObject timeLabel;

        /// <summary>
        /// The house being played for; resetGame can store it before setup has run, and setup then
        /// replays resetGame with it.
        /// </summary>
        GameObject house;
        protected bool isPaused;
        protected bool didPlayed;
        protected bool isSetuped;
        protected int countSeconds;

        protected Animator animator;
		private bool tapClosed;

        void Start()
        {

        }

        protected virtual void setup()
        {
            isSetuped = true;
            animator = this.GetComponent<Animator>();
            // Requires a child named "bg" that has an Image.
            bgImage = transform.Find("bg").gameObject.GetComponent<Image>();
            if (maximumTime==0)
            {
                maximumTime = 30;
            }
            if (this.house!=null)
            {
                resetGame(house);
            }
        }

        //pause minigame (animations)
        public virtual void pauseMinigame()
        {
			// Cancelling the repeating invoke freezes countSeconds at its current value until
			// continueMinigame restarts the countdown.
			CancelInvoke("decreaseTime");
            isPaused = true;
        }

        //continue minigame (animations)
        public virtual void continueMinigame()
        {
            isPaused = false;
            // Resumes only when time is left and no countdown is already running, so repeated
            // calls never tick twice per second.
            if (countSeconds > 0 && !IsInvoking("decreaseTime"))
            {
                InvokeRepeating("decreaseTime", 0f, 1f);
            }
        }

        void OnDisable()
        {
            CancelInvoke("decreaseTime");
        }

        /// <summary>
        /// Restart game for next call (animations, disable and enable game objects, etc)
        /// </summary>
        /// <param name="house">House.</param>
        public virtual void resetGame(GameObject house)
        {
            this.house = house;
			// Lets tapClose act again in the new round.
			this.tapClosed = false;
            if (!isSetuped)
            {
                return;
            }
            stopWinLoseAnimations();
            isPaused = false;
            didPlayed = false;
            // Time scales with the uninfected share: 40 percent infected, a maximumTime of 30 and
            // a coefficient of 1 give 60*30*1/100 = 18 seconds, which is then clamped to the range
            // from minimumTime to maximumTime.
            countSeconds = (int)(((float)(100 - Level.CurrentLevel.procentInfected())) * maximumTime * Level.CurrentLevel.virus.increaseMinigameCoef()/100f);
            if (countSeconds< minimumTime)
            {
                countSeconds = minimumTime;
            }
            if (countSeconds > maximumTime) {
                countSeconds = maximumTime;
            }
            if (maximumTime>0) {
                // With zero delay the first tick fires at once, so one second is taken off
                // immediately.
                InvokeRepeating("decreaseTime", 0f, 1f);
                timeLabel.GetComponent<Text>().text = countSeconds.ToString();
            }
            else {
                timeLabel.GetComponent<Text>().text = string.Empty;
            }
            LevelManager.currentManager.disableAllInteractions = true;
        }

        protected virtual void decreaseTime()
        {
            countSeconds--;
            timeLabel.GetComponent<Text>().text = countSeconds.ToString();
            if (countSeconds <= 0)
            {
                // Running out of time counts as a loss.
                endGame(false);
            }
        }

        public void endGame(bool isWin,bool isSkip=false)
        {
            CancelInvoke("decreaseTime");
            LevelManager.currentManager.disableAllInteractions = false;
            if (isSkip) {              
                // A skip reports at once, with no animation and no delay.
                skipMinigame(house, type);              
                this.house = null;
                return;
            }

            if (isWin)
            {
                animator.SetBool("isWin", true);
                // The callback runs 0.5 seconds after the animator flag is set, and house is
                // cleared only inside it so the callback still receives the house.
                StartCoroutine(Utils.asyncActionWithDelay(0.5f, () =>
                {
                    this.winMinigame(house, type);
                    Common.Managers.SoundManager.SharedManager.playWinMiniGame();
                    this.house = null;
                }));               
            }
            else
            {
                animator.SetBool("isLose", true); 
                StartCoroutine(Utils.asyncActionWithDelay(0.5f, () =>
                {
                    this.loseMinigame(house, type);
                    this.house = null;
                })); 
            }
            LevelManager.currentManager.disableAllInteractions = false;
        }

        public void tapClose()
        {
			// Only the first tap in each round counts.
			if (this.tapClosed) {
				return;
			}
			this.tapClosed = true;
            // Closing after any move counts as a loss, while closing untouched counts as a skip.
            if (didPlayed)
            {
                this.endGame(false);
            } else
            {
                this.endGame(false,true);
            }
            Common.Managers.SoundManager.SharedManager.playClick();
        }
        public void stopWinLoseAnimations()
        {
            // Clearing both flags lets the animator leave the result state before the next round.
            animator.SetBool("isWin", false);
            animator.SetBool("isLose", false);
        }
    }
