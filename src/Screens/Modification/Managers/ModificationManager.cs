/*
 * Runs the ability-upgrade screen for the current level's virus. Start reflects over the config
 * object to link each config section (a tab) to a child panel of virusPanel, and each
 * Config.Ability inside it to a button panel, filling in titles and per-level profit and price
 * labels. Picking a tab recolors the tab buttons, shows that tab's panel and auto-selects an
 * ability, whose card then shows the price, profit and duration of its next level. Buying spends
 * level money and starts a single ProgressingAbility. Its countdown is refreshed once a second by
 * InvokeRepeating until it completes or is skipped for bitcoins. Scene-activation events refresh
 * every view and pace interstitial ads, and the static fields let other code reach the live
 * instance and queue a tutorial prefab.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Models;
using Config;
using HackmeGameUtils;
using Screens.Levels.Managers;
using Screens.LevelMenu.Views;
using Screens.Shop.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Screens.Modification.Managers
{
    public class ModificationManager : MonoBehaviour
    {
        /// <summary>
        /// Tab key of the codes section. Its buttons are shown only when listed in
        /// Level.CurrentLevel.availableCodes, and a maxed code reads "used" instead of "maximum".
        /// showAbilitiesForLevel indexes buttonAbilities with it directly, so the config must have
        /// a field with this name.
        /// </summary>
        const string codesName = "codes";

        /// <summary>
        /// All three dictionaries are keyed by the lowercased config field name of a tab and are
        /// rebuilt by initValuesFromConfig. updateAbilitesSelecting pairs a button with the mask at
        /// the same list index, so every ability panel needs an "Image" child for the two lists to
        /// line up.
        /// </summary>
        protected Dictionary<string, GameObject> panelAbilities = new Dictionary<string, GameObject>();
        protected Dictionary<string, List<GameObject>> buttonAbilities = new Dictionary<string, List<GameObject>>();
        protected Dictionary<string, List<GameObject>> abilityImageMasks = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// Only a default; Start's selectTab overwrites it with the first tab button's lowercased
        /// name before anything reads it.
        /// </summary>
        protected string selectedNameTab = "propagation";
        public Config.Ability SelectedAbility
        {
            get
            {
                return selectedAbility;
            }
        }
        public Dictionary<string, List<GameObject>> ButtonAbilities
        {
            get
            {
                return buttonAbilities;
            }
        }
        public GameObject buyButton;
        public GameObject continueButton;
        public GameObject tutorialObject;

        public GameObject virusPanel;
        public List<GameObject> tabButtons;
        public GameObject examplesPanel;
        public GameObject cardPanel;
        public GameObject timerPanel;
        public GameObject durationLabel;

        public GameObject titleAbility;
        public GameObject descriptionAbility;
        public GameObject priceAbility;
        public GameObject profitAbility;
        public GameObject profitTitleAbility;
        public GameObject durationAbility;

        public GameObject priceTitleAbility;
        public GameObject durationTitleAbility;

        public GameObject forceVirusTitle;
        public GameObject forceAntivirusTitle;
        public GameObject progressBarAntivirus;

        public GameObject maximumView;
        public GameObject bitcoinsLabel;
        public GameObject sumLabel;

        public string sceneLevelName;

        /// <summary>
        /// Config of the last card shown below max level; buyClick reads its prices and durations.
        /// </summary>
        protected Config.Ability selectedAbility;
        protected string selectedNameAbility;
        protected Config.ModificationInterface config;
        protected Common.Models.ModificationInterface currentModificationObject;
        protected ObjectWithMoneyInterface objectWithMoney;
        /// <summary>
        /// True while the once-a-second updateTimerInfo repeat is scheduled, so updateMainInfo
        /// never schedules a second one.
        /// </summary>
        protected bool timerActive;

        public GameObject priceSkipDevLabel;
        /// <summary>
        /// Bitcoin cost to skip a running build when its own priceSkip is not positive; set to 2 in
        /// Start.
        /// </summary>
        protected double boostDevPrice;
        public RewardForVideoView videoRewardView;

        /// <summary>
        /// Set from outside and instantiated at most once per manager by
        /// createTutorialObjectIfNeed; OnDestroy clears it so it does not carry over to the next
        /// instance.
        /// </summary>
        [SerializeField]
        public static GameObject currentTutorialModificationPrefab;
        public static ModificationManager currentManager;
        public Animator shopAlertAnimator;
        /// <summary>
        /// Order matters: config and the current level objects must be set before
        /// initValuesFromConfig builds the dictionaries, and selectTab and showAbilitiesForLevel
        /// index those dictionaries. updateMainInfo also resumes the countdown if a build was
        /// already running.
        /// </summary>
        void Start()
        {
            config = Config.Modification.SharedConfig.virus;
            boostDevPrice = 2;

            currentModificationObject = Level.CurrentLevel.virus;
            objectWithMoney = Level.CurrentLevel;
            initValuesFromConfig();
            updateMainInfo();

            cardPanel.SetActive(false);
            // selectTab hides the card again and then auto-selects an ability, which shows it.
            selectTab(tabButtons[0]);

            updateCurrentExample();

            SceneManager.activeSceneChanged += activeSceneChanged;

            showAbilitiesForLevel();
            priceSkipDevLabel.GetComponent<Text>().text = boostDevPrice.ToString("N0");

            currentManager = this;
            createTutorialObjectIfNeed();
        }

        private bool isInitTutorialObject = false;
        /// <summary>
        /// Called from both Start and OnEnable. Unity runs OnEnable before Start on first
        /// activation, so the tutorial can appear on either path. The flag limits it to once per
        /// instance, and the scene check keeps it from spawning while another scene is active.
        /// </summary>
        public void createTutorialObjectIfNeed()
        {
            if (currentTutorialModificationPrefab != null
                && !isInitTutorialObject
                && this.gameObject.scene == SceneManager.GetActiveScene())
            {
                isInitTutorialObject = true;
                Instantiate(currentTutorialModificationPrefab);
            }
        }

        /// <summary>
        /// Unsubscribes from the static SceneManager event so a destroyed manager is not called
        /// back, and clears the statics for the next instance.
        /// </summary>
        void OnDestroy()
        {
            SceneManager.activeSceneChanged -= activeSceneChanged;
            currentTutorialModificationPrefab = null;
            currentManager = null;
        }

        void OnEnable()
        {
            hideShopAlert();
            createTutorialObjectIfNeed();
        }

        /// <summary>
        /// Runs for every active-scene change. When this screen's scene becomes active again, it
        /// refreshes labels, code visibility, level pips and the card from current data. When
        /// another scene takes over, it stops the countdown; updateMainInfo restarts it on return.
        /// </summary>
        void activeSceneChanged(Scene from, Scene to)
        {
            if (this.gameObject.scene == to)
            {
                updateMainInfo();
                showAbilitiesForLevel();
                updateCurrentPanelAbilities();
                if (selectedNameAbility != null)
                {
                    updateCardInfo(selectedNameAbility);
                }
                AdManager.SharedManager.hideBanner();
                if (Level.CurrentLevel.showAds)
                {
                    // countForAds starts at 5, so on levels with showAds the interstitial appears
                    // on the sixth return. After that it is reset to 3, so it appears on every
                    // fourth return: 2, 1, 0, show.
                    if (countForAds == 0)
                    {
                        AdManager.SharedManager.showInterstitial();
                        countForAds = 3;
                    }
                    else
                    {
                        countForAds--;
                    }
                }
            }
            else
            {
                if (timerActive)
                {
                    timerActive = false;
                    CancelInvoke("updateTimerInfo");
                }
            }
        }

        int countForAds = 5;

        /// <summary>
        /// Invoked by name once a second. A true result from makeProgressingAbility(false) ends the
        /// countdown and refreshes the views.
        /// </summary>
        protected void updateTimerInfo()
        {
            if (currentModificationObject.ProgressingAbility == null)
            {
                return;
            }
            updateLastTimeLabel();
            if (currentModificationObject.makeProgressingAbility(false))
            {
                cancelTimerAfterProgressingAbility();
            }
        }

        protected virtual void updateLastTimeLabel()
        {
            // Remaining whole seconds; the int cast truncates, so 12.7 seconds left shows "12".
            durationLabel.GetComponent<Text>().text = ((int)((currentModificationObject.ProgressingAbility.dateFinish) - DateTime.Now).TotalSeconds).ToString("D");
        }

        /// <summary>
        /// Shared by natural completion and the bitcoin skip: stops the repeat, clears the flag,
        /// then redraws the header, pips and card.
        /// </summary>
        protected void cancelTimerAfterProgressingAbility()
        {
            CancelInvoke("updateTimerInfo");
            timerActive = false;
            updateMainInfo();
            updateCurrentPanelAbilities();
            if (selectedNameAbility != null)
            {
                updateCardInfo(selectedNameAbility);
            }
        }

        public void clickShopButton()
        {
            SoundManager.SharedManager.playClick();
            ShopManager.ShowShop(this);
        }

        public void clickContinue()
        {
            SoundManager.SharedManager.playClick();
            // Leaves for the level scene by name; activeSceneChanged then stops the countdown.
            Utils.changeActiveSceneToSceneWithName(sceneLevelName);
        }

        public void tapAbility()
        {
            SoundManager.SharedManager.playClick();
            // Uses the clicked button's GameObject name as the ability key, so button objects must
            // be named after their config fields.
            selectAbility(EventSystem.current.currentSelectedGameObject.name);
        }

        /// <summary>
        /// Updates the button masks first, then shows and fills the card, then switches the example
        /// panel.
        /// </summary>
        public void selectAbility(string name)
        {
            selectedNameAbility = name;
            updateAbilitesSelecting();
            cardPanel.SetActive(true);
            updateCardInfo(selectedNameAbility);
            updateCurrentExample();
        }

        /// <summary>
        /// Hides the mask on the selected button and shows it on every other button in the current
        /// tab, comparing names case-insensitively; with no selection, every mask is shown.
        /// </summary>
        protected void updateAbilitesSelecting()
        {
            foreach (var b in buttonAbilities[selectedNameTab])
            {
                if (selectedNameAbility != null && b.name.ToLower() == selectedNameAbility.ToLower())
                {
                    abilityImageMasks[selectedNameTab][buttonAbilities[selectedNameTab].IndexOf(b)].SetActive(false);
                }
                else
                {
                    abilityImageMasks[selectedNameTab][buttonAbilities[selectedNameTab].IndexOf(b)].SetActive(true);
                }
            }
        }

        public void tapTab()
        {
            SoundManager.SharedManager.playClick();
            selectTab(EventSystem.current.currentSelectedGameObject);
        }

        /// <summary>
        /// Expects a running build, since ProgressingAbility is dereferenced unchecked. The cost is
        /// its priceSkip when positive, otherwise boostDevPrice; for example, priceSkip 0 costs 2
        /// bitcoins. With too few bitcoins it shakes the bitcoin label and offers the video reward
        /// once lastDateVideoBitcoin has passed. updateMainInfo refreshes the balance either way.
        /// </summary>
        public void boostTimeTab()
        {
            var price = boostDevPrice;
            if (currentModificationObject.ProgressingAbility.priceSkip > 0)
            {
                price = currentModificationObject.ProgressingAbility.priceSkip;
            }
            if (UserManager.SharedManager.currentUser.countBitcoins >= price)
            {
                currentModificationObject.makeProgressingAbility(true);
                UserManager.SharedManager.currentUser.countBitcoins -= price;
                UserManager.SharedManager.saveCurrentUser();
                cancelTimerAfterProgressingAbility();
            }
            else
            {
                bitcoinsLabel.GetComponent<Animation>().Play();
                if (DateTime.Now > ShopUIManager.lastDateVideoBitcoin)
                {
                    videoRewardView.gameObject.SetActive(true);
                }
            }
            updateMainInfo();
        }

        public virtual void buyClick()
        {
            // selectedAbility is only set by updateCardInfo for an ability below max level. It can
            // still point to the last such ability after a maxed one is shown. One build runs at a
            // time, so nothing is bought while another is in progress.
            if (selectedAbility == null || currentModificationObject.ProgressingAbility != null)
            {
                return;
            }
            var abilityObject = currentModificationObject.getAbilityByName(selectedNameTab, selectedNameAbility);
            // prices is indexed by the current level, so the level-0 entry is the price of the
            // first upgrade.
            if (objectWithMoney.CountMoney < selectedAbility.prices[abilityObject.currentLevel])
            {
                sumLabel.GetComponent<Animation>().Play();
                // The IsInvoking check keeps repeated taps from stacking timers; the alert hides
                // itself after 2 seconds.
                if (!IsInvoking("hideShopAlert"))
                {
                    shopAlertAnimator.SetBool("showAlert", true);
                    Invoke("hideShopAlert", 2f);
                }

                if (DateTime.Now > ShopUIManager.lastDateVideoBitcoin)
                {
                    videoRewardView.gameObject.SetActive(true);
                }
                return;
            }
            // Reached only when money suffices; a maxed ability is left unbought.
            if (abilityObject.currentLevel >= selectedAbility.maxLevel)
            {
                return;
            }
            // Analytics and the deduction both use the price of the current level.
            sendAnalytics(selectedAbility.prices[abilityObject.currentLevel]);
            objectWithMoney.CountMoney -= selectedAbility.prices[abilityObject.currentLevel];
            // The build finishes after the duration of the current level; for example, duration[1]
            // = 30 at level 1 ends 30 seconds from now.
            currentModificationObject.ProgressingAbility = new ProgressingAbility(selectedNameTab, selectedNameAbility, DateTime.Now.AddSeconds(selectedAbility.duration[abilityObject.currentLevel]));
            // With a build now pending, updateMainInfo shows the timer panel and starts the
            // once-a-second countdown.
            updateMainInfo();
            updateCurrentPanelAbilities();
            updateCardInfo(selectedNameAbility);
            UserManager.SharedManager.saveCurrentUser();
            SoundManager.SharedManager.playBuyModification();
        }

        /// <summary>
        /// The base version ignores nameAbility and reports the selected tab and ability.
        /// </summary>
        protected virtual void sendAnalytics(int price, string nameAbility = null)
        {
            AnalyticsManager.SharedManager.didBuyModificationEvent(selectedNameTab, selectedNameAbility, price);
        }

        protected void hideShopAlert()
        {
            if (shopAlertAnimator != null)
            {
                shopAlertAnimator.SetBool("showAlert", false);
            }
        }

        /// <summary>
        /// The tab key is the button's lowercased GameObject name and must match a lowercased
        /// config field name. Each tab button needs children named "white" and "lumen", because the
        /// Find results are used without a null check.
        /// </summary>
        public void selectTab(GameObject tab)
        {
            selectedNameTab = tab.gameObject.name.ToLower();
            foreach (var b in tabButtons)
            {
                // Button.colors is a struct, so the copy is edited here and assigned back at the
                // end of the loop.
                var colors = b.GetComponent<Button>().colors;

                var childrens = b.childrenGameObjects();

                var whiteMask = childrens.Find((GameObject obj) => obj.name == "white");

                var lumen = childrens.Find((GameObject obj) => obj.name == "lumen");

                lumen.SetActive(b == tab);
                whiteMask.SetActive(b != tab);

                if (b == tab)
                {
                    if (b.GetComponent<Text>() != null)
                    {
                        b.GetComponent<Text>().color = Colors.ModificationBlueImproved;
                    }
                    if (b.GetComponent<Image>() != null)
                    {
                        b.GetComponent<Image>().color = Colors.ModificationBlueImproved;
                    }

                    colors.normalColor = Colors.ModificationBlueImproved;
                }
                else
                {
                    if (b.GetComponent<Text>() != null)
                    {
                        b.GetComponent<Text>().color = Color.white;
                    }
                    if (b.GetComponent<Image>() != null)
                    {
                        b.GetComponent<Image>().color = Color.white;
                    }
                    colors.normalColor = Color.white;
                }
                b.GetComponent<Button>().colors = colors;
            }

            // Shows only the panel whose key equals the new tab.
            foreach (var key in panelAbilities.Keys)
            {
                if (key == selectedNameTab)
                {
                    panelAbilities[key].SetActive(true);
                }
                else
                {
                    panelAbilities[key].SetActive(false);
                }
            }

            updateCurrentPanelAbilities();

            cardPanel.SetActive(false);

            // Clears the selection so the auto-select below starts fresh; selectAbility re-shows
            // the card.
            selectedNameAbility = null;

            selectFirstAvailableAbility();
        }

        /// <summary>
        /// Hidden abilities take priority. If the first button is hidden, the first non-hidden one
        /// is chosen, even on the codes tab. Otherwise, on the codes tab the first code in
        /// availableCodes is chosen, and elsewhere the first button. Find returns null when nothing
        /// matches, so each tab needs at least one selectable ability.
        /// </summary>
        protected virtual void selectFirstAvailableAbility()
        {
            if (Level.CurrentLevel.hiddenAbilities.Contains(buttonAbilities[selectedNameTab][0].name.ToLower()))
            {
                var firstShown = buttonAbilities[selectedNameTab].Find((GameObject obj) => !Level.CurrentLevel.hiddenAbilities.Contains(obj.name.ToLower()));
                selectAbility(firstShown.name);
            }
            else if (selectedNameTab == codesName)
            {
                var firstAvailable = buttonAbilities[selectedNameTab].Find((GameObject obj) => Level.CurrentLevel.availableCodes.Contains(obj.name.ToLower()));
                selectAbility(firstAvailable.name);
            }
            else
            {
                selectAbility(buttonAbilities[selectedNameTab][0].name);
            }
        }

        /// <summary>
        /// Example panel children are named after abilities; only the one matching the selection,
        /// case-insensitively, stays active.
        /// </summary>
        protected virtual void updateCurrentExample()
        {
            foreach (Transform childTransform in examplesPanel.transform)
            {
                if (selectedNameAbility != null && selectedNameAbility.ToLower() == childTransform.gameObject.name.ToLower())
                {
                    childTransform.gameObject.SetActive(true);
                }
                else
                {
                    childTransform.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Recolors the level pips, which are children of "States" named "1" up to maxLevel. A pip
        /// is blue below the current level, white at the next level to buy, and gray beyond it. For
        /// example, with maxLevel 5 and currentLevel 2, pips 1 and 2 are blue, 3 is white, and 4
        /// and 5 are gray.
        /// </summary>
        protected void updateCurrentPanelAbilities()
        {
            if(!buttonAbilities.ContainsKey(selectedNameTab))
            {
                return;
            }
            var abilityObjects = buttonAbilities[selectedNameTab];
            foreach (var abilityObject in abilityObjects)
            {
                var statesTransform = abilityObject.transform.Find("States");
                if (statesTransform == null)
                {
                    continue;
                }
                var statesView = statesTransform.gameObject;
                var childrens = statesView.childrenGameObjects();
                int maxLevel = config.getAbilityByName(selectedNameTab, abilityObject.name.ToLower()).maxLevel;
                int currentLevel = currentModificationObject.getAbilityByName(selectedNameTab, abilityObject.name.ToLower()).currentLevel;
                for (int i = 0; i < maxLevel; i++)
                {
                    var child = childrens.Find((GameObject obj) => obj.name == (i + 1).ToString());
                    if (child != null)
                    {
                        Color color = Color.white;
                        if (i < currentLevel)
                        {
                            color = Colors.ModificationBlueImproved;
                        }
                        else if (i > currentLevel)
                        {
                            color = Colors.ModificationGrayNotAvailable;
                        }
                        child.transform.Find("Image").gameObject.GetComponent<Image>().color = color;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the header: truncated bitcoin and money totals, the timer panel's visibility,
        /// the force numbers and the force bar. It also starts the countdown when a build is
        /// pending and none is scheduled.
        /// </summary>
        protected virtual void updateMainInfo()
        {
            timerPanel.SetActive(!(currentModificationObject.ProgressingAbility == null));
            bitcoinsLabel.GetComponent<Text>().text = Math.Truncate(UserManager.SharedManager.currentUser.countBitcoins).ToString("N0");
            sumLabel.GetComponent<Text>().text = Math.Truncate(Level.CurrentLevel.countMoney).ToString("n0") + "$";
            if (!timerActive && Level.CurrentLevel.virus.progressingAbility != null)
            {
                timerActive = true;
                InvokeRepeating("updateTimerInfo", 0, 1);
            }
            int virusForce = Level.CurrentLevel.forceVirus();
            int antivirusForce = Level.CurrentLevel.forceAntivirus();
            forceVirusTitle.GetComponent<Text>().text = virusForce.ToString("n0");
            forceAntivirusTitle.GetComponent<Text>().text = antivirusForce.ToString("n0");

            var progressBarWidth = progressBarAntivirus.transform.parent.gameObject.GetComponent<RectTransform>().rect.width;
            // The antivirus bar's right edge is pulled in by the virus share of the total force.
            // For example, virus 30 and antivirus 70 with a 200-unit parent gives offsetMax.x =
            // -60.
            progressBarAntivirus.GetComponent<RectTransform>().offsetMax = new Vector2(-((float)virusForce / (antivirusForce + virusForce) * progressBarWidth), 0);
        }

        /// <summary>
        /// At or above max level it shows only the maximum view. Otherwise it fills in price,
        /// profit and duration for the current level and records the config in selectedAbility,
        /// which that is the only place that assigns it.
        /// </summary>
        protected void updateCardInfo(string nameAbility)
        {
            var currentLevel = currentModificationObject.getAbilityByName(selectedNameTab, nameAbility).currentLevel;
            var abilityCard = config.getAbilityByName(selectedNameTab, nameAbility);
            titleAbility.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey(abilityCard.title);
            descriptionAbility.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey(abilityCard.descriptionKey);
            if (currentLevel >= abilityCard.maxLevel)
            {
                showHideMaximum(true);
                var localizeKey = "modifscreen.maximum";
                if (selectedNameTab == codesName)
                {
                    localizeKey = "modifscreen.used";
                }
                maximumView.transform.Find("Text").gameObject.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey(localizeKey).ToUpper();
            }
            else
            {
                showHideMaximum(false);
                priceAbility.GetComponent<Text>().text = abilityCard.prices[currentLevel].ToString() + (useDollarSuffix ? "$" : string.Empty);
                profitAbility.GetComponent<Text>().text = abilityCard.profit(currentLevel);
                profitTitleAbility.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey(abilityCard.profitKey);
                updateDuration(abilityCard.duration[currentLevel]);
                selectedAbility = abilityCard;
            }
        }

        /// <summary>
        /// Virtual so a subclass can format the duration differently; the base shows raw seconds
        /// plus a localized suffix.
        /// </summary>
        protected virtual void updateDuration(int countSeconds)
        {
            durationAbility.GetComponent<Text>().text = countSeconds + " " + LocalizationManager.SharedManager.getLocalizeStringByKey("modifscreen.sec");
        }

        /// <summary>
        /// The maximum view and the purchase fields are mutually exclusive.
        /// </summary>
        protected void showHideMaximum(bool show)
        {
            maximumView.SetActive(show);
            buyButton.SetActive(!show);
            priceAbility.SetActive(!show);
            priceTitleAbility.SetActive(!show);

            durationAbility.SetActive(!show);
            durationTitleAbility.SetActive(!show);

            profitAbility.SetActive(!show);
            profitTitleAbility.SetActive(!show);
        }

        /// <summary>
        /// Code buttons are shown only when the level lists them. Across all tabs, each hidden
        /// ability gets its "Unavailable" overlay and "Image" mask, and its button is made
        /// non-interactable; nothing here undoes that for abilities no longer hidden.
        /// </summary>
        private void showAbilitiesForLevel()
        {
            var abilityObjects = buttonAbilities[codesName];
            var availableCodes = Level.CurrentLevel.availableCodes;
            foreach (var abilityObject in abilityObjects)
            {
                if (availableCodes.Contains(abilityObject.name.ToLower()))
                {
                    abilityObject.SetActive(true);
                }
                else
                {
                    abilityObject.SetActive(false);
                }
            }

            foreach (var tabName in buttonAbilities.Keys)
            {
                var abilitiesList = buttonAbilities[tabName];
                foreach (var abilityObject in abilitiesList)
                {
                    if (Level.CurrentLevel.hiddenAbilities.Contains(abilityObject.name.ToLower()))
                    {
                        var childrens = abilityObject.childrenGameObjects();
                        var unavailableView = childrens.Find((GameObject obj) => obj.name == "Unavailable");
                        unavailableView.SetActive(true);
                        var mask = childrens.Find((GameObject obj) => obj.name == "Image");
                        mask.SetActive(true);
                        abilityObject.GetComponent<Button>().interactable = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each public field of config becomes a tab, and each public field of that section holding
        /// a Config.Ability becomes an ability button. A missing matching panel throws. The
        /// dictionaries are cleared first so a second call does not hit duplicate-key errors from
        /// Add.
        /// </summary>
        protected void initValuesFromConfig()
        {
            // After a video reward, the header labels are refreshed.
            videoRewardView.action = updateMainInfo;

            this.buttonAbilities.Clear();
            this.abilityImageMasks.Clear();
            this.panelAbilities.Clear();
            var fields = config.GetType().GetFields();
            var panels = virusPanel.childrenGameObjects();
            foreach (var partVirusProp in fields)
            {
                var panelProfitAbilities = panels.Find((GameObject panel) => panel.name.ToLower() == partVirusProp.Name.ToLower());
                if (panelProfitAbilities == null)
                {
                    throw new Exception("Panel with config name " + partVirusProp.Name.ToLower() + " Not found");
                }
                panelAbilities.Add(partVirusProp.Name.ToLower(), panelProfitAbilities);
                var panelChildrens = panelProfitAbilities.childrenGameObjects();
                var abilityProps = partVirusProp.GetValue(config).GetType().GetFields();
                this.buttonAbilities.Add(partVirusProp.Name.ToLower(), new List<GameObject>());
                this.abilityImageMasks.Add(partVirusProp.Name.ToLower(), new List<GameObject>());
                foreach (var abilityProp in abilityProps)
                {
                    var ability = abilityProp.GetValue(partVirusProp.GetValue(config));
                    // Skips non-ability fields; a null field also fails the type test.
                    if (!(ability is Config.Ability))
                    {
                        continue;
                    }
                    Config.Ability resAbility = (Config.Ability)ability;
                    var panelAbility = panelChildrens.Find((GameObject panel) => panel.name.ToLower() == abilityProp.Name.ToLower());
                    if (panelAbility == null)
                    {
                        throw new Exception("Panel " + abilityProp.Name + " not exist!");
                    }
                    this.buttonAbilities[partVirusProp.Name.ToLower()].Add(panelAbility);

                    // The first direct child named "Image" becomes this button's mask.
                    foreach (Transform childTransform in panelAbility.transform)
                    {
                        if (childTransform.gameObject.name == "Image")
                        {
                            this.abilityImageMasks[partVirusProp.Name.ToLower()].Add(childTransform.gameObject);
                            break;
                        }
                    }
                    var titleTransform = panelAbility.transform.Find("Name/Title");
                    if (titleTransform != null)
                    {
                        titleTransform.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey(resAbility.title).ToUpper();
                    }
                    // "Name/Title" and "States" are optional; without "States" the button gets no
                    // per-level labels.
                    var statesTransform = panelAbility.transform.Find("States");
                    if (statesTransform == null)
                    {
                        continue;
                    }
                    var statesView = statesTransform.gameObject;
                    var childrens = statesView.childrenGameObjects();
                    // The static per-level profit and price labels are written once here;
                    // updateCurrentPanelAbilities only recolors them.
                    for (int i = 0; i < resAbility.maxLevel; i++)
                    {
                        var child = childrens.Find((GameObject obj) => obj.name == (i + 1).ToString());
                        if (child != null)
                        {
                            child.transform.Find("Profit").gameObject.GetComponent<Text>().text = resAbility.profit(i);
                            child.transform.Find("Price").gameObject.GetComponent<Text>().text = resAbility.prices[i].ToString() + (useDollarSuffix ? "$" : string.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Controls the "$" appended to price labels; protected so a subclass can turn it off.
        /// </summary>
        protected bool useDollarSuffix = true;
    }
}
