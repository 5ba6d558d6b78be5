/*
 * Handles the pause menu buttons, each of which plays a click first. Continue returns to the level
 * scene by name, restart delegates to the RestartLevel component, and help opens the help screen.
 * Exit logs the level end, clears the current level, and loads the scene recorded by the level
 * manager.
 */
using Common.Managers;
using Common.Models;
using HackmeGameUtils;
using Screens.Help.Managers;
using Screens.Levels.Managers;
using Screens.Levels.Views.UI;
using UnityEngine;

namespace Screens.PauseMenu.Managers
{
    public class PauseMenuManager : MonoBehaviour
    {
        public string sceneLevelName;

        public RestartLevel restartLevel;

        void Start()
        {
            AdManager.SharedManager.hideBanner();
        }

        void Update()
        {

        }

        public void continueClick()
        {
            SoundManager.SharedManager.playClick();
            Utils.changeActiveSceneToSceneWithName(sceneLevelName);
        }

        public void restartClick()
        {
            SoundManager.SharedManager.playClick();
            restartLevel.Invoke();
        }

        public void helpClick()
        {
            SoundManager.SharedManager.playClick();
            HelpManager.ShowHelp(this);
        }

        public void exitClick()
        {
            SoundManager.SharedManager.playClick();
            AnalyticsManager.SharedManager.didEndLevelEvent();
            Level.CurrentLevel = null;
            // Needs LevelManager.currentManager to still be set, because its prevSceneName is read
            // here.
            StartCoroutine(Utils.loadScene(LevelManager.currentManager.prevSceneName));
        }
    }
}
