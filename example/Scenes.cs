/*
 * Builds each scene's object tree in code and registers one builder per scene name with
 * SceneManager, so loading a name runs its builder. register must run before any scene is loaded,
 * as Host.start does, and newLevel supplies the model the Level scene plays on. Small helpers
 * create named objects with a RectTransform, text, images and click listeners. The minigame and
 * upgrade-screen builders combine them and fill the fields the game's managers read. The names and
 * parent paths chosen here are what Host's find, click and open match against, so renaming an
 * object changes the commands that reach it.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Models;
using Screens.Levels.Managers;
using Screens.Levels.Views;
using Screens.Levels.Views.UI;
using Screens.LevelMenu.Views;
using Screens.Modification.Managers;
using Screens.Modification.Views;
using Screens.PauseMenu.Managers;
using Screens.UserModification.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds each scene's objects, names and button wiring, standing in for the
/// scene files.
/// </summary>
public static class Scenes
{
	public static void register()
	{
		SceneManager.register("Level", buildLevel);
		SceneManager.register("Modification", buildModification);
		SceneManager.register("UserModification", buildUserModification);
		SceneManager.register("PauseMenu", buildPauseMenu);
		// Menu, Shop and Help get only a camera, so opening them yields a scene holding a single
		// Main Camera.
		foreach (string name in new[] { "Menu", "Shop", "Help" })
		{
			// Wrapped in a lambda because camera returns its GameObject while the other builders
			// are void methods.
			SceneManager.register(name, () => camera());
		}
	}

	/// <summary>The level the scenes are played on.</summary>
	public static Level newLevel()
	{
		// With 40 of 100 people infected, procentInfected starts at 40 * 100 / 100 = 40.
		Level level = new Level { countMoney = 1000, countPeople = 100, countInfected = 40, antivirusForce = 50, showAds = true };
		// Names here are lower-cased, as Level's lists require.
		level.hiddenAbilities.Add("bluetooth");
		level.availableCodes.Add("code1");
		return level;
	}

	/// <summary>
	/// Every object built through this helper has a RectTransform: width and height become
	/// sizeDelta, x and y anchoredPosition. Host.show prints the position only when it is not zero.
	/// </summary>
	private static GameObject make(string name, GameObject parent = null, float width = 0f, float height = 0f, float x = 0f, float y = 0f)
	{
		GameObject gameObject = new GameObject(name);
		RectTransform rectTransform = gameObject.AddComponent<RectTransform>();
		// A null parent leaves the object at the scene root; otherwise it joins the parent's
		// hierarchy, which is what Host's path and find walk.
		rectTransform.parent = parent == null ? null : parent.transform;
		rectTransform.sizeDelta = new Vector2(width, height);
		rectTransform.anchoredPosition = new Vector2(x, y);
		return gameObject;
	}

	/// <summary>
	/// Labels given a key also carry a LocalizableText holding it; unkeyed labels keep whatever
	/// text is assigned to them.
	/// </summary>
	private static GameObject label(string name, GameObject parent, string key = null)
	{
		GameObject gameObject = make(name, parent);
		gameObject.AddComponent<Text>();
		if (key != null)
		{
			gameObject.AddComponent<LocalizableText>().key = key;
		}
		return gameObject;
	}

	/// <summary>
	/// Host.click finds the button by its name or path suffix and invokes this onClick listener.
	/// </summary>
	private static GameObject button(string name, GameObject parent, UnityAction onClick, string key = null)
	{
		GameObject gameObject = label(name, parent, key);
		gameObject.AddComponent<Image>();
		gameObject.AddComponent<Button>().onClick.AddListener(onClick);
		return gameObject;
	}

	private static GameObject camera()
	{
		GameObject gameObject = new GameObject("Main Camera");
		gameObject.AddComponent<Camera>();
		return gameObject;
	}

	/// <summary>
	/// Host.open passes the empty House object to resetGame, and it finds a minigame only at the
	/// path Minigames/NAME. The three minigames must therefore stay direct children of this canvas.
	/// </summary>
	private static void buildLevel()
	{
		camera();
		make("LevelManager").AddComponent<LevelManager>().prevSceneName = "Menu";
		make("House");
		// Built without make, so the background has no RectTransform, unlike the other objects
		// here.
		GameObject background = new GameObject("Background");
		background.AddComponent<SpriteRenderer>().sortingLayerName = "Background";
		make("MenPooler").AddComponent<MenPooler>().background = background;
		GameObject canvas = make("Minigames");
		canvas.AddComponent<Canvas>().sortingOrder = 10;
		buildPassword(canvas);
		buildLogic(canvas);
		buildElectric(canvas);
	}

	/// <summary>
	/// Each minigame gets an Animator, a bg image, its component, a close button wired to tapClose
	/// and a time label. It starts inactive until Host.open activates it, and Host's end hides it
	/// again.
	/// </summary>
	private static T minigame<T>(string name, GameObject canvas) where T : Minigame
	{
		GameObject gameObject = make(name, canvas);
		gameObject.AddComponent<Animator>();
		make("bg", gameObject).AddComponent<Image>();
		// The component must exist before the next line, which wires the close button to its
		// tapClose.
		T game = gameObject.AddComponent<T>();
		game.closeButton = button("close", gameObject, game.tapClose);
		game.timeLabel = label("time", gameObject);
		gameObject.SetActive(false);
		return game;
	}

	/// <summary>Walls 40 wide across a 400 wide strip; the marker sweeps it once a second.</summary>
	private static void buildPassword(GameObject canvas)
	{
		// The strip runs from x = -200 to 200, and the marker starts at its left edge.
		PasswordMinigame game = minigame<PasswordMinigame>("Password", canvas);
		game.wallsContainer = make("walls", game.gameObject, 400f, 100f);
		game.wallsContainer.AddComponent<Animation>();
		// Five walls, wall1 to wall5, are each 40 by 100, and all are created at position 0.
		game.walls = Enumerable.Range(1, 5).Select(i => make("wall" + i, game.wallsContainer, 40f, 100f)).ToList();
		game.redIndicator = make("marker", game.wallsContainer, 4f, 100f, -200f);
		Animator marker = game.redIndicator.AddComponent<Animator>();
		RectTransform markerTransform = game.redIndicator.GetComponent<RectTransform>();
		marker.clip = time =>
		{
			// time % 2 gives a two-second cycle: rightwards during the first second, back during
			// the second. At time 0.5, x = -200 + 400 * 0.5 = 0; at 1.0, x = 200; at 1.5, pass
			// folds to 2 - 1.5 = 0.5, so x is 0 again.
			float pass = time % 2f;
			markerTransform.anchoredPosition = new Vector2(-200f + 400f * (pass <= 1f ? pass : 2f - pass), 0f);
		};
		game.submitButton = button("submit", game.gameObject, game.tapStop);
		// The submit button is 200 by 60 and sits 120 below the centre.
		game.submitButton.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 60f);
		game.submitButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -120f);
	}

	/// <summary>An AND root over two AND/OR gates and a NOT/SIMPLE gate, five leaves.</summary>
	private static void buildLogic(GameObject canvas)
	{
		LogicMinigame game = minigame<LogicMinigame>("Logic", canvas);
		game.lastCountLabel = label("count", game.gameObject);
		game.root = node("rootNode", game.gameObject, RuleLogicMinigameType.AND);
		GameObject first = node("gateNode1", game.root, RuleLogicMinigameType.AND);
		GameObject not = node("notNode", game.root, RuleLogicMinigameType.NOT);
		GameObject second = node("gateNode2", game.root, RuleLogicMinigameType.OR);
		// Leaf index to gate: i = 0 and 1 go under gateNode1, i = 2 under notNode, i = 3 and 4
		// under gateNode2. Since names use i + 1, leafNode3 hangs under notNode.
		GameObject[] parents = { first, first, not, second, second };
		for (int i = 0; i < parents.Length; i++)
		{
			GameObject leaf = make("leafNode" + (i + 1), parents[i]);
			// Leaves are assembled without the button helper, so they carry a line image, an Image
			// and a Button but no Text. Their ruleType is left unset.
			make("line", leaf).AddComponent<Image>();
			leaf.AddComponent<Image>();
			leaf.AddComponent<NodeLogicMinigame>().parents = new List<NodeLogicMinigame>();
			leaf.AddComponent<Button>().onClick.AddListener(game.clickLeaf);
		}
	}

	private static GameObject node(string name, GameObject parent, RuleLogicMinigameType type)
	{
		GameObject gameObject = make(name, parent);
		make("line", gameObject).AddComponent<Image>();
		// NOT and SIMPLE nodes show an Image with a notInvertImage child. AND and OR nodes instead
		// carry a Text holding the enum name, which Host.show prints in quotes, e.g. "AND".
		if (type == RuleLogicMinigameType.NOT || type == RuleLogicMinigameType.SIMPLE)
		{
			gameObject.AddComponent<Image>();
			make("notInvertImage", gameObject).AddComponent<Image>();
		}
		else
		{
			gameObject.AddComponent<Text>().text = type.ToString();
		}
		NodeLogicMinigame node = gameObject.AddComponent<NodeLogicMinigame>();
		node.ruleType = type;
		// Every node starts with an empty parents list rather than null.
		node.parents = new List<NodeLogicMinigame>();
		return gameObject;
	}

	/// <summary>A maze in world units: three points around the start, walls beyond them.</summary>
	private static void buildElectric(GameObject canvas)
	{
		ElectricMinigame game = minigame<ElectricMinigame>("Electric", canvas);
		GameObject maze = make("maze", game.gameObject);
		GameObject joystick = make("joystick", game.gameObject, 2f, 2f);
		GameObject player = make("player", maze);
		player.AddComponent<Image>();
		player.AddComponent<Rigidbody2D>();
		// The player is a 0.5 by 0.5 box at the maze origin, where the start marker also sits.
		player.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		game.player = player.AddComponent<ElectricMinigamePlayer>();
		game.player.VirtualJoystick = joystick.AddComponent<VirtualJoystick>();
		// Points are 0.5 by 0.5 triggers three units right, up and left of the origin, named
		// point1 to point3 from the Select index.
		game.pointObjects = new[] { (3f, 0f), (0f, 3f), (-3f, 0f) }.Select((p, i) => collider("point" + (i + 1), maze, p.Item1, p.Item2, 0.5f, 0.5f, true)).ToList();
		// Four solid bars, each 0.5 thick and 10 long, centred at ±5 enclose a 10 by 10 square.
		// The right wall, for example, spans x 4.75 to 5.25 and y -5 to 5, leaving the points at
		// distance 3 inside.
		game.enemyWalls = new[] { (5f, 0f, 0.5f, 10f), (-5f, 0f, 0.5f, 10f), (0f, 5f, 10f, 0.5f), (0f, -5f, 10f, 0.5f) }.Select((w, i) => collider("mazeWall" + (i + 1), maze, w.Item1, w.Item2, w.Item3, w.Item4, false)).ToList();
		game.beginPoints = new List<RectTransform> { make("start", maze).GetComponent<RectTransform>() };
	}

	private static GameObject collider(string name, GameObject parent, float x, float y, float width, float height, bool isTrigger)
	{
		// The RectTransform stays 0 by 0; the collider alone carries the size.
		GameObject gameObject = make(name, parent, 0f, 0f, x, y);
		BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = isTrigger;
		return gameObject;
	}

	private static void buildModification()
	{
		ModificationManager manager = upgradeScreen<ModificationManager>(Config.Modification.SharedConfig.virus, "Modification");
		// upgradeScreen parents virusPanel directly to the canvas, so its parent is the canvas
		// object.
		GameObject canvas = manager.virusPanel.transform.parent.gameObject;
		manager.continueButton = button("continue", canvas, manager.clickContinue, "modifscreen.continue");
		button("shop", canvas, manager.clickShopButton, "modifscreen.shop");
		manager.forceVirusTitle = label("forceVirus", canvas);
		manager.forceAntivirusTitle = label("forceAntivirus", canvas);
		// The bar is a 200 by 20 forceBar holding an antivirusBar child. Host.show prints the
		// child's offsetMax once its x is not zero.
		manager.progressBarAntivirus = make("antivirusBar", make("forceBar", canvas, 200f, 20f));
		// For ModificationManager, examples from every tab sit flat in examplesPanel. Only its
		// direct child named wifi gets a WifiHouseExample and window1 to window4, each with an
		// Animator and a Window.
		foreach (Transform example in manager.examplesPanel.transform)
		{
			if (example.name == "wifi")
			{
				example.gameObject.AddComponent<WifiHouseExample>();
				for (int i = 1; i <= 4; i++)
				{
					GameObject window = make("window" + i, example.gameObject);
					window.AddComponent<Animator>();
					window.AddComponent<Window>();
				}
			}
		}
	}

	/// <summary>Examples are grouped by tab; skins have buttons named 1 to 10 and examples.</summary>
	private static void buildUserModification()
	{
		UserModificationManager manager = upgradeScreen<UserModificationManager>(Config.UserModification.SharedConfig, "UserModification");
		GameObject canvas = manager.virusPanel.transform.parent.gameObject;
		button("back", canvas, manager.clickBackButton, "usermodif.back");
		// Transform.Find looks for the panel upgradeScreen made for the tab field named
		// thirdMinigame.
		GameObject skins = make("skins", manager.virusPanel.transform.Find("thirdMinigame").gameObject);
		GameObject skinExamples = make("skins", manager.examplesPanel);
		manager.skinButtons = new List<GameObject>();
		manager.skinExamples = new List<GameObject>();
		// Buttons are named 1 to N for the config's N skins, but sit at list index i - 1, the
		// 0-based id that SkinPlayer uses. With three skins, button "2" and example skin2 are both
		// at index 1.
		for (int i = 1; i <= Config.UserModification.SharedConfig.thirdMinigame.skins.Count; i++)
		{
			GameObject skin = button(i.ToString(), skins, manager.tapSkinButton);
			label("Price", skin);
			make("Select", skin);
			// Sold starts hidden.
			make("Sold", skin).SetActive(false);
			manager.skinButtons.Add(skin);
			manager.skinExamples.Add(make("skin" + i, skinExamples));
		}
	}

	/// <summary>
	/// The parts both upgrade screens share: a panel per config tab with a button per ability
	/// (mask, unavailable overlay, title and level cells), tab buttons, examples named after the
	/// abilities, the ability card, the build timer, balances and the shop alert.
	/// </summary>
	private static T upgradeScreen<T>(Config.ModificationInterface config, string title) where T : ModificationManager
	{
		camera();
		GameObject canvas = make(title + "Canvas");
		canvas.AddComponent<Canvas>();
		T manager = make(title + "Manager").AddComponent<T>();
		manager.sceneLevelName = "Level";
		manager.virusPanel = make("virusPanel", canvas);
		GameObject tabs = make("tabs", canvas);
		manager.tabButtons = new List<GameObject>();
		manager.examplesPanel = make("examples", canvas);
		// Each public field of the config is a tab. Within it, fields whose type derives from
		// Config.Ability become ability buttons on that tab's panel.
		foreach (var tab in config.GetType().GetFields())
		{
			// The localization key lower-cases the tab name, e.g. tab thirdMinigame gets key
			// modifscreen.tab.thirdminigame.
			GameObject tabButton = button(tab.Name, tabs, manager.tapTab, "modifscreen.tab." + tab.Name.ToLower());
			make("white", tabButton);
			make("lumen", tabButton);
			manager.tabButtons.Add(tabButton);
			GameObject panel = make(tab.Name, manager.virusPanel);
			// The exact type check keeps examples flat only for ModificationManager.
			// UserModificationManager, a subtype, gets one example group per tab.
			GameObject examples = typeof(T) == typeof(ModificationManager) ? manager.examplesPanel : make(tab.Name, manager.examplesPanel);
			foreach (var field in tab.FieldType.GetFields().Where(f => typeof(Config.Ability).IsAssignableFrom(f.FieldType)))
			{
				// The ability object is read from the tab object, itself read from the config.
				Config.Ability ability = (Config.Ability)field.GetValue(tab.GetValue(config));
				GameObject abilityButton = button(field.Name, panel, manager.tapAbility);
				make("Image", abilityButton);
				make("Unavailable", abilityButton).SetActive(false);
				label("Title", make("Name", abilityButton));
				GameObject states = make("States", abilityButton);
				// One cell per level, named from 1: an ability with maxLevel 3 gets States/1,
				// States/2 and States/3.
				for (int level = 1; level <= ability.maxLevel; level++)
				{
					GameObject cell = make(level.ToString(), states);
					make("Image", cell).AddComponent<Image>();
					label("Profit", cell);
					label("Price", cell);
				}
				make(field.Name, examples);
			}
		}
		manager.cardPanel = make("card", canvas);
		manager.titleAbility = label("title", manager.cardPanel);
		manager.descriptionAbility = label("description", manager.cardPanel);
		manager.priceTitleAbility = label("priceTitle", manager.cardPanel, "modifscreen.price");
		manager.priceAbility = label("price", manager.cardPanel);
		// Unlike the price and duration titles, the profit title carries no localization key.
		manager.profitTitleAbility = label("profitTitle", manager.cardPanel);
		manager.profitAbility = label("profit", manager.cardPanel);
		manager.durationTitleAbility = label("durationTitle", manager.cardPanel, "modifscreen.duration");
		manager.durationAbility = label("duration", manager.cardPanel);
		manager.buyButton = button("buy", manager.cardPanel, manager.buyClick, "modifscreen.buy");
		manager.maximumView = make("maximum", manager.cardPanel);
		label("Text", manager.maximumView);
		manager.timerPanel = make("timer", canvas);
		manager.durationLabel = label("timeLeft", manager.timerPanel);
		manager.priceSkipDevLabel = label("boostPrice", manager.timerPanel);
		button("boost", manager.timerPanel, manager.boostTimeTab, "modifscreen.boost");
		manager.bitcoinsLabel = label("bitcoins", canvas);
		manager.bitcoinsLabel.AddComponent<Animation>();
		manager.sumLabel = label("money", canvas);
		manager.sumLabel.AddComponent<Animation>();
		manager.shopAlertAnimator = make("shopAlert", canvas).AddComponent<Animator>();
		manager.videoRewardView = make("videoReward", canvas).AddComponent<RewardForVideoView>();
		// The video reward view starts hidden.
		manager.videoRewardView.gameObject.SetActive(false);
		return manager;
	}

	private static void buildPauseMenu()
	{
		camera();
		PauseMenuManager manager = make("PauseMenuManager").AddComponent<PauseMenuManager>();
		manager.sceneLevelName = "Level";
		manager.restartLevel = new RestartLevel();
		// Restart reloads Level in single mode, replacing every loaded scene, as Host.start does.
		manager.restartLevel.AddListener(() => SceneManager.LoadSceneAsync("Level", LoadSceneMode.Single));
		GameObject canvas = make("PauseCanvas");
		button("continue", canvas, manager.continueClick, "pause.continue");
		button("restart", canvas, manager.restartClick, "pause.restart");
		button("help", canvas, manager.helpClick, "pause.help");
		button("exit", canvas, manager.exitClick, "pause.exit");
	}
}
