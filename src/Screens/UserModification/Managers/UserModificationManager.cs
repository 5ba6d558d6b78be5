/*
 * Drives the user modification screen, which is opened over another scene and returns to it. Show
 * records the previous scene and switches to this one, loading it additively when needed. Start
 * binds the current user as the modified and paying object, then fills tabs, example views and
 * skin buttons. Skins for the third minigame are bought and equipped here; other purchases go
 * through the base buyClick, after which a newly started progressing ability gets its skip price.
 * The timer that refreshes the progressing ability runs only while this scene is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Common.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Common.Managers.LocalizationManager;
using static Common.Managers.SoundManager;
using static Common.Managers.UserManager;
using Config;
using HackmeGameUtils;
using Screens.Levels.Managers;
using Screens.Modification.Managers;

namespace Screens.UserModification.Managers
{
	public class UserModificationManager : ModificationManager
	{
		/// <summary>
		/// Set by Show before switching and used by clickBackButton to return.
		/// </summary>
		public static string prevSceneName;

		public List<GameObject> skinButtons;

		public List<GameObject> skinExamples;

		/// <summary>
		/// Indexed by the newly started ability's currentLevel in buyClick, so it covers levels 0
		/// to 3.
		/// </summary>
		private double[] skipPrices = new double[]
		{
			7.0,
			15.0,
			19.0,
			29.0
		};

		public static void Show(MonoBehaviour creator, bool disactiveCurrentScene = true)
		{
			Scene sceneByName = SceneManager.GetSceneByName("UserModification");
			UserModificationManager.prevSceneName = SceneManager.GetActiveScene().name;
			// A buildIndex of -1 means the scene is not loaded, so it is loaded additively first
			// and switched to in the callback.
			if (sceneByName.buildIndex != -1)
			{
				HackmeGameUtils.Utils.changeActiveSceneToSceneWithName("UserModification", disactiveCurrentScene, true);
				return;
			}
			creator.StartCoroutine(HackmeGameUtils.Utils.loadScene("UserModification", true, delegate
			{
				HackmeGameUtils.Utils.changeActiveSceneToSceneWithName("UserModification", disactiveCurrentScene, true);
			}, null));
		}

		/// <summary>
		/// The config and the user's modification and money objects must be set before
		/// initValuesFromConfig and updateMainInfo read them.
		/// </summary>
		private void Start()
		{
			base.useDollarSuffix = false;
			this.config = Config.UserModification.SharedConfig;
			this.boostDevPrice = 30.0;
			this.currentModificationObject = UserManager.SharedManager.currentUser.modification;
			this.objectWithMoney = UserManager.SharedManager.currentUser;
			this.initValuesFromConfig();
			this.updateMainInfo();
			this.cardPanel.SetActive(false);
			base.selectTab(this.tabButtons[0]);
			this.updateCurrentExample();
			// Unsubscribed in OnDestroy.
			SceneManager.activeSceneChanged += this.activeSceneChanged;
			if (this.currentModificationObject.ProgressingAbility == null)
			{
				this.priceSkipDevLabel.GetComponent<Text>().text = this.boostDevPrice.ToString("N0");
			}
			this.updateSkinViews();
			UserManager.SharedManager.currentUser.modification.makeProgressingAbility(false);
		}

		private void OnEnable()
		{
			this.hideShopAlert();
		}

		private void OnDestroy()
		{
			SceneManager.activeSceneChanged -= this.activeSceneChanged;
		}

		/// <summary>
		/// Refreshes the screen when this scene becomes active; when another scene does, stops the
		/// repeating timer, which updateMainInfo restarts on return.
		/// </summary>
		private void activeSceneChanged(Scene from, Scene to)
		{
			if (base.gameObject.scene == to)
			{
				this.updateMainInfo();
				this.updateCurrentPanelAbilities();
				if (this.selectedNameAbility != null)
				{
					this.updateCardInfo(this.selectedNameAbility);
				}
			}
			else if (this.timerActive)
			{
				this.timerActive = false;
				base.CancelInvoke("updateTimerInfo");
			}
		}

		/// <summary>
		/// Assumes skinButtons has an entry for each configured skin. Every button first shows its
		/// price and loses its Select mark, then each owned skin is redrawn by updateSkinView.
		/// </summary>
		private void updateSkinViews()
		{
			List<Config.SkinAbility> skins = Config.UserModification.SharedConfig.thirdMinigame.skins;
			for (int i = 0; i < skins.Count; i++)
			{
				GameObject buttonObj = this.skinButtons[i];
				List<GameObject> children = HackmeGameUtils.Utils.childrenGameObjects(buttonObj);
				children.Find((GameObject obj) => obj.name == "Price").GetComponent<Text>().text = skins[i].prices[0].ToString("N0");
				children.Find((GameObject obj) => obj.name == "Select").SetActive(false);
			}
			foreach (int id in UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.availableIdSkins)
			{
				this.updateSkinView(id);
			}
		}

		/// <summary>
		/// The button index equals the skin id. The Select mark shows only for the equipped skin,
		/// and an owned skin shows Sold instead of its price.
		/// </summary>
		private void updateSkinView(int id)
		{
			GameObject buttonObj = this.skinButtons[id];
			List<GameObject> children = HackmeGameUtils.Utils.childrenGameObjects(buttonObj);
			if (UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.selectedIdSkin == id)
			{
				children.Find((GameObject obj) => obj.name == "Select").SetActive(true);
			}
			else
			{
				children.Find((GameObject obj) => obj.name == "Select").SetActive(false);
			}
			GameObject priceView = children.Find((GameObject obj) => obj.name == "Price");
			GameObject soldView = children.Find((GameObject obj) => obj.name == "Sold");
			bool isOwned = UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.availableIdSkins.Contains(id);
			priceView.SetActive(!isOwned);
			soldView.SetActive(isOwned);
		}

		protected override void selectFirstAvailableAbility()
		{
			base.selectAbility(this.buttonAbilities[this.selectedNameTab][0].name);
		}

		protected override void updateMainInfo()
		{
			// The timer panel is visible only while an ability is progressing. Its skip label uses
			// the ability's own priceSkip when positive, else boostDevPrice.
			this.timerPanel.SetActive(this.currentModificationObject.ProgressingAbility != null);
			if (this.currentModificationObject.ProgressingAbility != null)
			{
				if (this.currentModificationObject.ProgressingAbility.priceSkip > 0.0)
				{
					this.priceSkipDevLabel.GetComponent<Text>().text = this.currentModificationObject.ProgressingAbility.priceSkip.ToString("N0");
				}
				else
				{
					this.priceSkipDevLabel.GetComponent<Text>().text = this.boostDevPrice.ToString("N0");
				}
			}
			// The balance is truncated, not rounded, so 12.9 shows as 12.
			this.bitcoinsLabel.GetComponent<Text>().text = Math.Truncate(UserManager.SharedManager.currentUser.countBitcoins).ToString("N0");
			// timerActive keeps a second InvokeRepeating from starting; updateTimerInfo then runs
			// at once and every second.
			if (!this.timerActive && this.currentModificationObject.ProgressingAbility != null)
			{
				this.timerActive = true;
				base.InvokeRepeating("updateTimerInfo", 0f, 1f);
			}
		}

		/// <summary>
		/// Tab and ability names are matched without case; with no ability selected, every example
		/// in the selected tab is hidden.
		/// </summary>
		protected override void updateCurrentExample()
		{
			foreach (Transform tabExamples in this.examplesPanel.transform)
			{
				if (tabExamples.name.ToLower() == this.selectedNameTab.ToLower())
				{
					tabExamples.gameObject.SetActive(true);
					foreach (Transform example in tabExamples)
					{
						if (this.selectedNameAbility != null && this.selectedNameAbility.ToLower() == example.gameObject.name.ToLower())
						{
							example.gameObject.SetActive(true);
						}
						else
						{
							example.gameObject.SetActive(false);
						}
					}
				}
				else
				{
					tabExamples.gameObject.SetActive(false);
				}
			}
		}

		protected override void sendAnalytics(int price, string nameAbility = null)
		{
			AnalyticsManager.SharedManager.didBuyUserModificationEvent(this.selectedNameTab, (nameAbility == null) ? this.selectedNameAbility : nameAbility, price);
		}

		protected override void updateDuration(int countSeconds)
		{
			this.durationAbility.GetComponent<Text>().text = this.getTimeStringBySeconds(countSeconds);
		}

		protected override void updateLastTimeLabel()
		{
			// Remaining seconds run from now until the progressing ability's dateFinish.
			this.durationLabel.GetComponent<Text>().text = this.getTimeStringBySeconds((int)(this.currentModificationObject.ProgressingAbility.dateFinish - DateTime.Now).TotalSeconds);
		}

		/// <summary>
		/// Minutes round up by adding one, and past 60 minutes whole hours are shown, truncated: 59
		/// s gives 1 min, 125 s gives 3 min, 5400 s gives 91 min and so shows 1 hour.
		/// </summary>
		private string getTimeStringBySeconds(int countSeconds)
		{
			int countMinutes = countSeconds / 60 + 1;
			string text = countMinutes.ToString("N0") + " " + LocalizationManager.SharedManager.getLocalizeStringByKey("usermodif.min");
			if (countMinutes > 60)
			{
				text = (countMinutes / 60).ToString("N0") + " " + LocalizationManager.SharedManager.getLocalizeStringByKey("usermodif.hour");
			}
			return text;
		}

		public void clickBackButton()
		{
			HackmeGameUtils.Utils.changeActiveSceneToSceneWithName(UserModificationManager.prevSceneName, true, true);
			SoundManager.SharedManager.playClick();
		}

		public void tapSkinButton()
		{
			this.selectedNameAbility = null;
			this.updateCurrentExample();
			SoundManager.SharedManager.playClick();
			// The clicked button's name is a 1-based number, so "3" selects skin id 2; int.Parse
			// throws on a non-numeric name.
			int id = int.Parse(EventSystem.current.currentSelectedGameObject.name) - 1;
			this.selectSkinWithId(id);
			this.updateAbilitesSelecting();
		}

		/// <summary>
		/// Shows only the example at index id. An owned skin is equipped at once and both the new
		/// and the previous buttons are redrawn so the Select mark moves. An unowned skin shows its
		/// price and becomes selectedAbility for buyClick.
		/// </summary>
		private void selectSkinWithId(int id)
		{
			for (int i = 0; i < this.skinExamples.Count; i++)
			{
				this.skinExamples[i].SetActive(id == i);
			}
			this.skinExamples[0].transform.parent.gameObject.SetActive(true);
			Config.Ability ability = Config.UserModification.SharedConfig.thirdMinigame.skins[id];
			this.titleAbility.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey(ability.title);
			this.descriptionAbility.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey(ability.descriptionKey);
			if (UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.availableIdSkins.Contains(id))
			{
				this.showHideMaximum(true);
				string key = "modifscreen.used";
				base.maximumView.transform.Find("Text").gameObject.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey(key).ToUpper();
				int selectedIdSkin = UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.selectedIdSkin;
				UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.selectedIdSkin = id;
				UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.updateSprite();
				this.updateSkinView(id);
				this.updateSkinView(selectedIdSkin);
			}
			else
			{
				this.showHideMaximum(false);
				this.priceAbility.GetComponent<Text>().text = ability.prices[0].ToString();
				this.durationAbility.SetActive(false);
				this.durationTitleAbility.SetActive(false);
				this.profitAbility.SetActive(false);
				this.profitTitleAbility.SetActive(false);
				this.selectedAbility = ability;
			}
		}

		public override void buyClick()
		{
			if (this.selectedAbility == null)
			{
				return;
			}
			if (this.selectedAbility is Config.SkinAbility && Config.UserModification.SharedConfig.thirdMinigame.skins.Contains((Config.SkinAbility)this.selectedAbility))
			{
				// Lacking money plays the sum animation and shows the shop alert for 2 seconds
				// unless a hide is already scheduled. The video reward is offered once
				// lastDateVideoBitcoin has passed.
				if (this.objectWithMoney.CountMoney < this.selectedAbility.prices[0])
				{
					this.sumLabel.GetComponent<Animation>().Play();
					if (!base.IsInvoking("hideShopAlert"))
					{
						this.shopAlertAnimator.SetBool("showAlert", true);
						base.Invoke("hideShopAlert", 2f);
					}
					if (DateTime.Now > Screens.Shop.Managers.ShopUIManager.lastDateVideoBitcoin)
					{
						this.videoRewardView.gameObject.SetActive(true);
					}
					return;
				}
				// The config index is the same id used for skinButtons and skinExamples.
				int skinId = Config.UserModification.SharedConfig.thirdMinigame.skins.IndexOf((Config.SkinAbility)this.selectedAbility);
				// An owned skin is never charged again.
				if (UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.availableIdSkins.Contains(skinId))
				{
					return;
				}
				this.sendAnalytics(this.selectedAbility.prices[0], "skin-" + skinId.ToString());
				this.objectWithMoney.CountMoney -= this.selectedAbility.prices[0];
				UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.addSkinId(skinId);
				this.updateMainInfo();
				// Selecting after addSkinId takes the owned path, so the bought skin is equipped,
				// and only then is the user saved.
				this.selectSkinWithId(skinId);
				UserManager.SharedManager.saveCurrentUser();
				SoundManager.SharedManager.playBuyModification();
			}
			else
			{
				// base.buyClick may start a new progressing ability; comparing references shows
				// whether it did. Only then is priceSkip set from skipPrices by the ability's
				// level, so level 2 gets 19.0.
				Common.Models.ProgressingAbility previousAbility = this.currentModificationObject.ProgressingAbility;
				base.buyClick();
				if (this.currentModificationObject.ProgressingAbility != null && this.currentModificationObject.ProgressingAbility != previousAbility)
				{
					Common.Models.Ability abilityByName = this.currentModificationObject.getAbilityByName(this.selectedNameTab, this.selectedNameAbility);
					this.currentModificationObject.ProgressingAbility.priceSkip = this.skipPrices[abilityByName.currentLevel];
					UserManager.SharedManager.saveCurrentUser();
					this.updateMainInfo();
				}
			}
		}
	}
}
