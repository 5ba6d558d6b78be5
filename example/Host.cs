using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using Common.Models;
using HackmeGameUtils;
using Screens.Levels.Managers;
using Screens.UserModification.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part at run time: starts the level, then turns typed commands into taps, time,
/// pointer and axis input, and prints the screen in words.
/// </summary>
public static class Host
{
	public const float frameLength = 0.02f;

	/// <summary>
	/// Loads Level with a new current level, then opens the named scene over it as the game does.
	/// </summary>
	public static void start(string sceneName)
	{
		Scenes.register();
		Level.CurrentLevel = Scenes.newLevel();
		SceneManager.LoadSceneAsync("Level", LoadSceneMode.Single);
		Engine.step(frameLength);
		if (sceneName != "Level")
		{
			openScene(sceneName);
		}
	}

	/// <summary>
	/// Opens a scene over the active one as the game does: UserModification through its Show,
	/// others loaded additively the first time, then made active.
	/// </summary>
	private static void openScene(string sceneName)
	{
		if (sceneName == "UserModification")
		{
			UserModificationManager.Show(LevelManager.currentManager);
		}
		else
		{
			Utils.showScene(LevelManager.currentManager, sceneName);
		}
		Engine.step(frameLength);
		Engine.step(frameLength);
	}

	public static void execute(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		switch (words[0])
		{
			case "click":
				click(words[1]);
				break;
			case "wait":
				wait(number(words[1]));
				break;
			case "open":
				open(words[1]);
				break;
			case "send":
				find(words[1], false).SendMessage(words[2]);
				break;
			case "drag":
				Vector2 position = new Vector2(number(words[2]), number(words[3]));
				Input.mousePosition = position;
				foreach (IDragHandler handler in find(words[1], true).GetComponents<IDragHandler>())
				{
					handler.OnDrag(new PointerEventData(EventSystem.current) { position = position });
				}
				break;
			case "release":
				foreach (IPointerUpHandler handler in find(words[1], true).GetComponents<IPointerUpHandler>())
				{
					handler.OnPointerUp(new PointerEventData(EventSystem.current));
				}
				break;
			case "key":
				Input.setAxis(words[1], number(words[2]));
				break;
			case "show":
				show();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>
	/// Runs frames at the pace of the clock, as the engine does, so that builds timed by the
	/// date finish too.
	/// </summary>
	private static void wait(float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; frame * frameLength < seconds + 1e-4f; frame++)
		{
			Engine.step(frameLength);
			int ahead = (int)(frame * frameLength * 1000f - clock.ElapsedMilliseconds);
			if (ahead > 0)
			{
				Thread.Sleep(ahead);
			}
		}
	}

	private static float number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A tap: selects the active button NAME (a name or the end of a path) in the active scene and
	/// invokes it when it is interactable, then runs one frame.
	/// </summary>
	private static void click(string name)
	{
		GameObject target = objects(SceneManager.GetActiveScene()).FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<Button>() != null && matches(g, name));
		if (target == null)
		{
			Console.WriteLine("no active button " + name);
			return;
		}
		EventSystem.current.SetSelectedGameObject(target);
		if (target.GetComponent<Button>().interactable)
		{
			target.GetComponent<Button>().onClick.Invoke();
		}
		Engine.step(frameLength);
	}

	/// <summary>
	/// What the level does when a house is tapped: shows the minigame, hands it callbacks that
	/// print the result and hide it, and resets it for the house. Any other name is a scene to open.
	/// </summary>
	private static void open(string name)
	{
		if (!objects(SceneManager.GetSceneByName("Level")).Any(g => path(g) == "Minigames/" + name))
		{
			openScene(name);
			return;
		}
		GameObject gameObject = find(name, false);
		Minigame game = gameObject.GetComponent<Minigame>();
		gameObject.SetActive(true);
		game.winMinigame = (house, type) => end(gameObject, type + " won");
		game.loseMinigame = (house, type) => end(gameObject, type + " lost");
		game.skipMinigame = (house, type) => end(gameObject, type + " skipped");
		game.startMinigame = (house, type) => Console.WriteLine("[minigame] " + type + " started");
		game.resetGame(find("House", false));
		Engine.step(frameLength);
	}

	private static void end(GameObject minigame, string result)
	{
		Console.WriteLine("[minigame] " + result);
		minigame.SetActive(false);
	}

	/// <summary>An object NAME (a name or the end of a path) in the active scene or in Level.</summary>
	public static GameObject find(string name, bool activeOnly)
	{
		IEnumerable<GameObject> all = objects(SceneManager.GetActiveScene()).Concat(objects(SceneManager.GetSceneByName("Level")));
		GameObject found = all.FirstOrDefault(g => (!activeOnly || g.activeInHierarchy) && matches(g, name));
		if (found == null)
		{
			throw new ArgumentException("no object " + name);
		}
		return found;
	}

	private static IEnumerable<GameObject> objects(Scene scene)
	{
		return scene.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject);
	}

	private static string path(GameObject gameObject)
	{
		return gameObject.transform.parent == null ? gameObject.name : path(gameObject.transform.parent.gameObject) + "/" + gameObject.name;
	}

	private static bool matches(GameObject gameObject, string name)
	{
		return gameObject.name == name || path(gameObject).EndsWith("/" + name);
	}

	/// <summary>
	/// The screen in words: the active scene, then each active object with its text, position,
	/// colour (blue or gray when not white), hidden graphics, sprite, bar offset, disabled button and
	/// true animator bools.
	/// </summary>
	private static void show()
	{
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
		foreach (GameObject gameObject in objects(SceneManager.GetActiveScene()).Where(g => g.activeInHierarchy))
		{
			string line = "  " + path(gameObject);
			if (gameObject.GetComponent<Text>() != null)
			{
				line += " \"" + gameObject.GetComponent<Text>().text + "\"";
			}
			if (gameObject.transform is RectTransform rectTransform && (rectTransform.anchoredPosition.x != 0f || rectTransform.anchoredPosition.y != 0f))
			{
				line += " at " + rectTransform.anchoredPosition;
			}
			if (gameObject.transform is RectTransform bar && bar.offsetMax.x != 0f)
			{
				line += " offsetMax " + bar.offsetMax;
			}
			foreach (Graphic graphic in gameObject.GetComponents<Graphic>())
			{
				line += graphic.enabled ? (graphic.color == Color.white ? string.Empty : " " + (graphic.color == Colors.ModificationBlueImproved ? "blue" : "gray")) : " (" + graphic.GetType().Name.ToLower() + " off)";
			}
			if (gameObject.GetComponent<Image>() != null && gameObject.GetComponent<Image>().sprite != null)
			{
				line += " sprite " + gameObject.GetComponent<Image>().sprite.name;
			}
			if (gameObject.GetComponent<Button>() != null && !gameObject.GetComponent<Button>().interactable)
			{
				line += " (not interactable)";
			}
			if (gameObject.GetComponent<Animator>() != null && gameObject.GetComponent<Animator>().trueBools.Any())
			{
				line += " [" + string.Join(", ", gameObject.GetComponent<Animator>().trueBools) + "]";
			}
			Console.WriteLine(line);
		}
	}
}
