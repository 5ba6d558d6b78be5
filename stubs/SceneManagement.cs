// Stand-in for the game engine's scene manager (not the engine itself): a scene is registered
// by name with the code that builds its objects, standing in for a scene file.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public class Scene
	{
		internal bool building;
		internal bool isLoaded;

		internal Scene(string name)
		{
			this.name = name;
		}

		public string name { get; private set; }

		/// <summary>Its place among the registered scenes while it is loaded, else -1.</summary>
		public int buildIndex { get { return isLoaded ? SceneManager.names.IndexOf(name) : -1; } }

		public GameObject[] GetRootGameObjects()
		{
			return GameObject.live.Where(g => g.transform.parent == null && g.sceneRef == this).ToArray();
		}
	}

	public static class SceneManager
	{
		internal static List<string> names = new List<string>();
		internal static Scene loadingScene;
		internal static Scene persistentScene = new Scene("DontDestroyOnLoad") { isLoaded = true };
		private static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static List<Scene> loaded = new List<Scene>();
		private static List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
		private static Scene active;

		public static event UnityAction<Scene, Scene> activeSceneChanged;

		/// <summary>The host's part: the code that builds a scene's objects and wiring.</summary>
		public static void register(string name, Action build)
		{
			if (!names.Contains(name))
			{
				names.Add(name);
			}
			builders[name] = build;
		}

		public static Scene GetActiveScene()
		{
			return active;
		}

		public static Scene GetSceneByName(string name)
		{
			return loaded.Find(s => s.name == name) ?? new Scene(name);
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
			{
				return false;
			}
			Scene previous = active;
			active = scene;
			activeSceneChanged?.Invoke(previous, scene);
			return true;
		}

		/// <summary>The load happens at the start of the next frame step.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation operation = new AsyncOperation();
			pending.Add((sceneName, mode, operation));
			return operation;
		}

		/// <summary>
		/// Builds each pending scene; its objects get Awake and OnEnable once all of them exist. A
		/// single load first unloads every other scene and then makes the new one active.
		/// </summary>
		internal static void loadPending()
		{
			foreach (var load in pending.ToList())
			{
				pending.Remove(load);
				if (load.mode == LoadSceneMode.Single)
				{
					unloadAll();
				}
				Scene scene = new Scene(load.name) { building = true, isLoaded = true };
				loaded.Add(scene);
				loadingScene = scene;
				builders[load.name]();
				loadingScene = null;
				scene.building = false;
				foreach (GameObject root in scene.GetRootGameObjects())
				{
					root.wake();
				}
				if (load.mode == LoadSceneMode.Single || active == null)
				{
					SetActiveScene(scene);
				}
				load.operation.isDone = true;
			}
		}

		/// <summary>The host's part: unloads every scene, as quitting does.</summary>
		public static void unloadAll()
		{
			foreach (Scene scene in loaded.ToList())
			{
				foreach (GameObject root in scene.GetRootGameObjects())
				{
					root.destroy();
				}
				scene.isLoaded = false;
				loaded.Remove(scene);
			}
			active = null;
		}
	}
}
