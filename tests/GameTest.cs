/*
 * Gives each test fresh static state: a new save folder under the temp path, a new User, English
 * labels, ShopUIManager's static video date reset to its default, and the Horizontal and Vertical
 * axes set to zero. Console output is captured in output so tests can assert on logged lines.
 * Dispose puts the console back, steps one 0.02 s frame, unloads every scene and deletes the
 * folder. The helpers turn a host command or an object name into an action, an object, a label's
 * text or a component, all through Host.
 */
using System;
using System.IO;
using Common.Managers;
using Common.Models;
using Screens.Shop.Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, with a fresh player saved in a folder of its own, and
/// keeps what it logs.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected StringWriter output = new StringWriter();
	private TextWriter console = Console.Out;

	protected GameTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
		UserManager.SharedManager.currentUser = new User();
		LocalizationManager.SharedManager.language = "en";
		ShopUIManager.lastDateVideoBitcoin = default(DateTime);
		Input.setAxis("Horizontal", 0f);
		Input.setAxis("Vertical", 0f);
		Console.SetOut(output);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		Engine.step(0.02f);
		SceneManager.unloadAll();
		if (Directory.Exists(Application.persistentDataPath))
		{
			Directory.Delete(Application.persistentDataPath, true);
		}
	}

	protected static void execute(params string[] lines)
	{
		foreach (string line in lines)
		{
			Host.execute(line);
		}
	}

	protected static GameObject find(string name)
	{
		return Host.find(name, false);
	}

	protected static string text(string name)
	{
		return find(name).GetComponent<Text>().text;
	}

	protected static T component<T>(string name)
	{
		return find(name).GetComponent<T>();
	}
}
