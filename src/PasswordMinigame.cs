/*
 * Runs a timing minigame in which an animated red indicator sweeps across and each tap removes any
 * active wall under it; the game is won when no wall remains. resetGame places each wall at a
 * random horizontal spot and hides a share of them set by the user's upgrade. tapStop tests the
 * indicator against the walls and sets a win or lose flag on the animator as feedback.
 * isFinishAnimation then holds further taps until that feedback has played. Pausing stops the
 * indicator animator and the walls animation as well as the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Common.Managers;

public class PasswordMinigame : Minigame
{
    public GameObject wallsContainer;
    public GameObject submitButton;
    public GameObject redIndicator;
    public List<GameObject> walls;

	// Use this for initialization
	void Start()
	{
		setup ();
	}

    protected override void setup()
    {
		if (this.minimumTime==0) {
			this.minimumTime = 6;
		}
        type = MinigameType.Tapper;
        base.setup();
    }

    void OnEnable()
    {
        // Speed is one plus the speed upgrade, so a value of 0.5 plays the indicator at 1.5 times
        // normal speed.
        redIndicator.GetComponent<Animator>().speed = (float)(1 + UserManager.SharedManager.currentUser.modification.firstMinigame.speedPlayer.control);
    }
    // Update is called once per frame
    void Update()
    {

    }

    public override void resetGame(GameObject house)
    {
        base.resetGame(house);

        if (!isSetuped)
        {
            return;
        }

        foreach (GameObject wall in walls)
        {
            wall.SetActive(true);
            float width = wall.transform.parent.gameObject.GetComponent<RectTransform>().rect.size.x;

            // Places each wall anywhere across its parent's full width, measured from the parent's
            // centre.
            float positionX = UnityEngine.Random.Range(-width / 2f, width / 2f);
            wall.GetComponent<RectTransform>().anchoredPosition = new Vector2(positionX, wall.GetComponent<RectTransform>().anchoredPosition.y);
        }

        // The hidden share is truncated, so 0.5 of 5 walls hides 2, each chosen at random among
        // the walls still active.
        int countHiddenWalls = (int)(UserManager.SharedManager.currentUser.modification.firstMinigame.firewallsHidden.procentHidden * walls.Count);
        for (int i = 0; i < countHiddenWalls; i++)
        {
            List<GameObject> activeObjects = walls.FindAll(obj => obj.activeInHierarchy);
            if (activeObjects.Count == 0)
            {
                break;
            }
            activeObjects[UnityEngine.Random.Range(0, activeObjects.Count)].SetActive(false);
        }
    }

    public override void pauseMinigame()
    {
        base.pauseMinigame();
        redIndicator.GetComponent<Animator>().speed = 0;
        wallsContainer.GetComponent<Animation>().enabled = false;
    }

    public override void continueMinigame()
    {
        base.continueMinigame();
        redIndicator.GetComponent<Animator>().speed = (float)(1 + UserManager.SharedManager.currentUser.modification.firstMinigame.speedPlayer.control);
        wallsContainer.GetComponent<Animation>().enabled = true;
    }
    public void tapStop()
    {
        if (isPaused)
        {
            return;
        }			
        // Taps made while the last feedback animation is playing are ignored and do not mark the
        // game as played.
        if (!this.isFinishAnimation())
        {
            return;
        }
        didPlayed = true;
        Common.Managers.SoundManager.SharedManager.playClick();
        bool isCorrect = false;
		foreach (GameObject wall in walls)
        {
            // The rect treats anchoredPosition as the wall's centre, and the indicator is tested
            // only on x, at y = 0.
            Rect wallRect = new Rect(wall.GetComponent<RectTransform>().anchoredPosition - wall.GetComponent<RectTransform>().rect.size / 2f
                                    , wall.GetComponent<RectTransform>().rect.size);
            if (!wall.activeSelf)
            {
                continue;
            }
            // A single tap removes every active wall under the indicator, and hitting any one of
            // them counts as correct.
            if (wallRect.Contains(new Vector2(redIndicator.GetComponent<RectTransform>().anchoredPosition.x, 0)))
            {
                wall.SetActive(false);
                isCorrect = true;
			}
        }

        if (isCorrect)
        {
            // These flags only give feedback for the tap, and the round continues.
            animator.SetBool("isWin", true);           
        }
        else
        {
            animator.SetBool("isLose", true);
        }

        // The round is won once every wall is inactive, which includes the walls hidden at reset.
        if (!walls.Exists(x => x.activeSelf == true))
        {
            this.endGame(true);
        }
    }

    public bool isFinishAnimation()
    {
        if (animator.GetBool("isWin"))
        {
            // A normalizedTime of 1 or more means the current state has played through once, so
            // the flag is cleared and the tap is allowed.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                animator.SetBool("isWin", false);
                return true;
            }
        }
        if (animator.GetBool("isLose"))
        {
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                Debug.Log("time " + animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                animator.SetBool("isLose", false);
                return true;
            }
        }
        // With neither flag set, no feedback is playing and the tap can proceed.
        return !animator.GetBool("isWin") && !animator.GetBool("isLose");
    }
}
