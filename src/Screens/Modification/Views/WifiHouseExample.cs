/*
 * Plays the window infection animations of a small house one window at a time. Start collects the
 * child objects whose names contain "window", subscribes to each Window's animationEnd, and starts
 * the first animation. Each animation end advances the counter and starts the next window,
 * stopping after the last.
 */
using System;
using System.Collections.Generic;
using Screens.Levels.Views;
using UnityEngine;

namespace Screens.Modification.Views
{
    public class WifiHouseExample : MonoBehaviour
    {
        private int countWindows = 0;

        private int infectedWindows = 0;

        List<GameObject> windows = new List<GameObject>();
        void Start()
        {
            foreach (Transform childTransform in transform)
            {
                if (childTransform.gameObject.name.ToLower().Contains("window"))
                {
                    childTransform.GetComponent<Window>().animationEnd += endAnimationWindow;
                    // House index 0; the window index follows child order.
                    childTransform.GetComponent<Window>().setupIndexes(0, countWindows);
                    windows.Add(childTransform.gameObject);
                    countWindows++;
                }
            }
            infectWindow();
        }

        void OnDisable()
        {

        }

        /// <summary>
        /// On first activation, OnEnable runs before Start, while the list is still empty, so the
        /// guard returns. Later enables retrigger the current window.
        /// </summary>
        void OnEnable()
        {
            infectWindow();
        }

        void Update()
        {

        }

        void infectWindow()
        {
            if (this.infectedWindows >= countWindows)
            {
                return;
            }
            windows[infectedWindows].GetComponent<Animator>().SetBool("isInfected", true);
        }

        void endAnimationWindow(int houseIndex, int windowIndex, bool isHealthing)
        {
            this.infectedWindows++;
            infectWindow();
        }
    }
}
