/*
 * Drives the Modification, UserModification and PauseMenu screens and the level's figure pool
 * through Host commands and frame steps. Tests check labels, cell colours, saved data and which
 * scene ends up active. Money and bitcoins are read from their labels. Saved state is checked by
 * building a new UserManager and reading its currentUser from the test's save folder.
 */
using System;
using System.Linq;
using Common.Managers;
using Common.Models;
using Screens.Levels.Managers;
using Screens.Modification.Managers;
using Screens.UserModification.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
	/// <summary>
	/// Reads the colour of the Image child under a path, which is one cell of an ability's level
	/// states.
	/// </summary>
	private static Color cell(string path)
	{
		return component<Image>(path + "/Image").color;
	}

	[Fact]
	public void ModificationBuyBuildsOnTimeAndBoostFinishesForBitcoins()
	{
		Host.start("Modification");
		execute("click wifi", "click buy");
		Assert.Equal("900$", text("money"));
		Assert.True(find("timer").activeSelf);
		// One build at a time: a second purchase is refused while Wi-Fi builds.
		execute("click codes", "click code1", "click buy", "click propagation", "click wifi");
		Assert.Equal("900$", text("money"));
		// Setting the finish date to now makes the build due, and one second of frames lets the
		// screen complete it.
		Level.CurrentLevel.virus.ProgressingAbility.dateFinish = DateTime.Now;
		Engine.run(1f);
		Assert.Equal(1, Level.CurrentLevel.virus.propagation.wifi.currentLevel);
		// With level 1 reached, cell 1 shows as improved, cell 2 (the next level) as white, and
		// cell 3 as not yet available.
		Assert.Equal(Colors.ModificationBlueImproved, cell("wifi/States/1"));
		Assert.Equal(Color.white, cell("wifi/States/2"));
		Assert.Equal(Colors.ModificationGrayNotAvailable, cell("wifi/States/3"));
		Assert.Equal("250$", text("card/price"));
		// Level 2 is bought and then boosted at once for bitcoins, so it completes with the timer
		// hidden.
		execute("click buy", "click boost");
		Assert.Equal(2, Level.CurrentLevel.virus.propagation.wifi.currentLevel);
		Assert.Equal("98", text("bitcoins"));
		Assert.False(find("timer").activeSelf);
		Assert.Equal("25", text("forceVirus"));
		// The antivirus bar is shortened by the virus share: 25 / 75 of 200.
		Assert.Equal(-66.67f, find("antivirusBar").GetComponent<RectTransform>().offsetMax.x, 2);
	}

	[Fact]
	public void ModificationCardIsLocalizedAndMaximumStopsBuying()
	{
		Host.start("Level");
		Level.CurrentLevel.virus.propagation.wifi.currentLevel = 3;
		execute("open Modification");
		Assert.Equal("Wi-Fi", text("card/title"));
		Assert.Equal("MAXIMUM", text("maximum/Text"));
		Assert.False(find("buy").activeSelf);
		Level.CurrentLevel.countMoney = 5000;
		// buyClick is called directly because the buy button is hidden at maximum, and the money
		// stays at 5000.
		component<ModificationManager>("ModificationManager").buyClick();
		Assert.Equal(5000, Level.CurrentLevel.countMoney);
		execute("click codes");
		// code1 adds 20%, the factor 1.2 that MinigameTests sees applied to minigame time.
		Assert.Equal("+20%", text("card/profit"));
		Assert.Equal("30 sec", text("card/duration"));
	}

	[Fact]
	public void ModificationWithoutMoneyAlertsAndOffersTheVideo()
	{
		Host.start("Level");
		Level.CurrentLevel.countMoney = 50;
		// With 50$ the purchase is refused: the alert, the money animation and the video offer
		// appear, and no build starts.
		execute("open Modification", "click buy");
		Assert.True(component<Animator>("shopAlert").GetBool("showAlert"));
		Assert.True(component<Animation>("money").isPlaying);
		Assert.True(find("videoReward").activeSelf);
		Assert.Null(Level.CurrentLevel.virus.ProgressingAbility);
		// 2.1 s is enough for the alert to switch itself off.
		Engine.run(2.1f);
		Assert.False(component<Animator>("shopAlert").GetBool("showAlert"));
	}

	[Fact]
	public void ModificationShowsOnlyTheLevelsCodesAndOverlaysHiddenAbilities()
	{
		Host.start("Level");
		Level.CurrentLevel.hiddenAbilities = new System.Collections.Generic.List<string> { "wifi" };
		execute("open Modification");
		Assert.True(find("wifi/Unavailable").activeSelf);
		Assert.False(component<Button>("wifi").interactable);
		// The first ability is hidden, so the card opens on the next one.
		Assert.Equal("Bluetooth", text("card/title"));
		execute("click codes");
		Assert.True(find("codes/code1").activeSelf);
		// Only code1 belongs to this level, so code2's cell is hidden.
		Assert.False(find("codes/code2").activeSelf);
		Assert.Equal("Exploit", text("card/title"));
	}

	[Fact]
	public void ModificationContinueShopAndReturnsCountDownToAnInterstitial()
	{
		Host.start("Modification");
		execute("click shop");
		Assert.Equal("Shop", SceneManager.GetActiveScene().name);
		// The opening and the return from the shop are the first of five activations without an ad.
		execute("open Modification");
		for (int i = 0; i < 3; i++)
		{
			execute("click continue", "open Modification");
		}
		Assert.DoesNotContain("[ad] interstitial shown", output.ToString());
		// The opening, the return from the shop and three loop openings make five activations, so
		// the next opening brings the interstitial.
		execute("click continue");
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		execute("open Modification");
		Assert.Contains("[ad] interstitial shown", output.ToString());
	}

	[Fact]
	public void WifiPreviewInfectsWindowsOneAfterAnother()
	{
		Host.start("Modification");
		// Counts how many of the four window animators have isInfected set.
		Func<int> infected = () => Enumerable.Range(1, 4).Count(i => component<Animator>("wifi/window" + i).GetBool("isInfected"));
		Assert.Equal(1, infected());
		// About one window is added per second: 2 after 1.05 s, and all 4 after 4.05 s in total.
		Engine.run(1.05f);
		Assert.Equal(2, infected());
		Engine.run(3f);
		Assert.Equal(4, infected());
	}

	[Fact]
	public void UserUpgradeCostsBitcoinsAndSetsTheSkipPriceByLevel()
	{
		Host.start("UserModification");
		Assert.Equal("1 min", text("card/duration"));
		// The buy costs bitcoins, bringing the label to 90, and sets a skip price of 7.
		execute("click buy");
		Assert.Equal("90", text("bitcoins"));
		Assert.Equal("7", text("boostPrice"));
		// The build and its fee are saved for the next start.
		Assert.Equal(7, new UserManager().currentUser.modification.ProgressingAbility.priceSkip);
		UserManager.SharedManager.currentUser.modification.makeProgressingAbility(true);
		UserManager.SharedManager.currentUser.modification.firstMinigame.speedPlayer.currentLevel = 2;
		// Switching to another tab and back shows the firstMinigame card again after its level
		// changed.
		execute("click thirdMinigame", "click firstMinigame");
		// 1800 s shows as 31 minutes, 7200 s as 2 hours.
		Assert.Equal("31 min", text("card/duration"));
		execute("click buy");
		// A build from level 2 sets the skip price to 19, against 7 at the start, and the
		// firewallsHidden purchase after it leaves the label at 19.
		Assert.Equal("19", text("boostPrice"));
		execute("click firewallsHidden", "click buy");
		Assert.Equal("19", text("boostPrice"));
		UserManager.SharedManager.currentUser.modification.firstMinigame.speedPlayer.currentLevel = 3;
		execute("click thirdMinigame", "click firstMinigame");
		Assert.Equal("2 h", text("card/duration"));
	}

	[Fact]
	public void SkinsAreBoughtOnceEquippedAndSavedAcrossStarts()
	{
		Host.start("UserModification");
		// Buying skin 3 selects it as id 2, moves the Select mark and leaves 60 bitcoins.
		execute("click thirdMinigame", "click skins/3", "click buy");
		SkinPlayer skins = UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer;
		Assert.Equal(60, UserManager.SharedManager.currentUser.countBitcoins);
		Assert.Equal(2, skins.selectedIdSkin);
		Assert.Equal("skin3", skins.image.name);
		Assert.True(find("skins/3/Select").activeSelf);
		Assert.False(find("skins/1/Select").activeSelf);
		// Buying a skin already owned costs nothing, and the card reads USED.
		execute("click skins/1", "click skins/3", "click buy");
		Assert.Equal(60, UserManager.SharedManager.currentUser.countBitcoins);
		Assert.Equal("USED", text("maximum/Text"));
		// A new UserManager reads back the saved user, so the bitcoins and owned ids 0 and 2
		// persist.
		User loaded = new UserManager().currentUser;
		Assert.Equal(60, loaded.countBitcoins);
		Assert.Equal(new[] { 0, 2 }, loaded.modification.thirdMinigame.skinPlayer.availableIdSkins);
		// Buying skin 10 raises the shop alert instead.
		execute("click skins/10", "click buy");
		Assert.True(component<Animator>("shopAlert").GetBool("showAlert"));
		execute("click back");
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PauseMenuContinuesRestartsHelpsAndExits()
	{
		Host.start("PauseMenu");
		execute("click continue");
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		LevelManager before = LevelManager.currentManager;
		execute("open PauseMenu", "click restart");
		// A scene load queued with LoadSceneAsync runs only at the next frame step, so one step
		// comes before the checks that follow restart and exit.
		Engine.step(0.02f);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		// A new LevelManager instance shows the Level scene was built again.
		Assert.NotSame(before, LevelManager.currentManager);
		execute("open PauseMenu", "click help");
		Assert.Equal("Help", SceneManager.GetActiveScene().name);
		execute("open PauseMenu", "click exit");
		Engine.step(0.02f);
		Assert.Contains("[analytics] level ended", output.ToString());
		Assert.Null(Level.CurrentLevel);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LabelsFollowTheLanguage()
	{
		Host.start("PauseMenu");
		Assert.Equal("Exit", text("exit"));
		LocalizationManager.SharedManager.language = "ru";
		// The existing label changes without any frame step.
		Assert.Equal("Выход", text("exit"));
		// A label with an empty key is looked up by its own text.
		GameObject label = new GameObject("label");
		label.AddComponent<Text>().text = "pause.exit";
		label.AddComponent<LocalizableText>().key = string.Empty;
		// One frame step is needed before the new label shows the translation of pause.exit.
		Engine.step(0.02f);
		Assert.Equal("Выход", label.GetComponent<Text>().text);
		// An unknown key comes back unchanged.
		Assert.Equal("no.such.key", LocalizationManager.SharedManager.getLocalizeStringByKey("no.such.key"));
	}

	[Fact]
	public void FigurePoolFillsAtTheStartAndGrowsWhenEmpty()
	{
		Host.start("Level");
		GameObject background = find("Background");
		Assert.Equal(500, background.transform.childCount);
		// Skip(1) leaves out Background's own renderer, which GetComponentsInChildren includes.
		// Each pooled figure starts inactive, on layer Background, order 1.
		Assert.True(background.GetComponentsInChildren<SpriteRenderer>(true).Skip(1).All(s => !s.gameObject.activeSelf && s.sortingLayerName == "Background" && s.sortingOrder == 1));
		GameObject figure = MenPooler.SharedInstance.pooledObject();
		Assert.True(figure.activeSelf);
		for (int i = 0; i < 499; i++)
		{
			MenPooler.SharedInstance.pooledObject();
		}
		// The 1 + 499 calls take all 500 figures, so the next call makes new ones: a figure other
		// than the first comes back and the count grows by 100 to 600.
		Assert.NotSame(figure, MenPooler.SharedInstance.pooledObject());
		Assert.Equal(600, background.transform.childCount);
	}
}
