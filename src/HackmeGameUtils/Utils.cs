/*
 * Static helpers for Unity scenes, UI raycasts and coroutines. Scene switching hides the active
 * scene's root camera, optionally its other root objects, and shows the target scene's camera and
 * roots. The pointer checks raycast the current mouse position through EventSystem.current.
 * loadScene and the fade and delay helpers are coroutines that need a MonoBehaviour to start them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace HackmeGameUtils
{
	public static class Utils
	{
		public static bool IsRoot()
		{
			return false;
		}

		/// <summary>
		/// Each item's own Clone result is cast back to T, so the copy is as deep as each item's
		/// Clone.
		/// </summary>
		public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
		{
			return (from item in listToClone
			select (T)item.Clone()).ToList<T>();
		}

		/// <summary>
		/// The old scene is deactivated before the new one is made active, so only the target
		/// scene's camera stays on.
		/// </summary>
		public static void changeActiveSceneToSceneWithName(string name, bool disactiveElements = false, bool activeElements = true)
		{
			Scene activeScene = SceneManager.GetActiveScene();
			Utils.deactivateScene(activeScene, disactiveElements);
			Utils.activateScene(SceneManager.GetSceneByName(name), activeElements);
		}

		/// <summary>
		/// Counts only hits on objects with a Button, while isPointerOverUIObject counts any hit
		/// with a RectTransform.
		/// </summary>
		public static bool isPointerOverUIButton()
		{
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> list = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerEventData, list);
			return list.FindAll((RaycastResult obj) => obj.gameObject.GetComponent<Button>() != null).Count > 0;
		}

		public static bool isPointerOverUIObject()
		{
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> list = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerEventData, list);
			return list.FindAll((RaycastResult obj) => obj.gameObject.GetComponent<RectTransform>() != null).Count > 0;
		}

		/// <summary>
		/// A null sprite counts as covered. Otherwise a hit covers the sprite when its sorting
		/// layer value is higher, or equal with a greater sortingOrder: with both on layer value 0,
		/// a hit at order 6 covers a sprite at order 5, but one at order 5 does not.
		/// </summary>
		public static bool isSpriteOverUI(SpriteRenderer sprite)
		{
			if (sprite == null)
			{
				return true;
			}
			PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
			pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			List<RaycastResult> list = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerEventData, list);
			int sortLayer = SortingLayer.GetLayerValueFromID(sprite.sortingLayerID);
			return list.FindAll(delegate(RaycastResult obj)
			{
				int layerValueFromID = SortingLayer.GetLayerValueFromID(obj.sortingLayer);
				return layerValueFromID > sortLayer || (layerValueFromID == sortLayer && obj.sortingOrder > sprite.sortingOrder);
			}).Count > 0;
		}

		public static void activateScene(Scene scene, bool activeElements = false)
		{
			SceneManager.SetActiveScene(scene);
			if (activeElements)
			{
				foreach (GameObject gameObject in scene.GetRootGameObjects())
				{
					gameObject.SetActive(true);
				}
			}
			// First throws if no root object of the scene has a Camera, so every scene switched
			// this way needs one.
			scene.GetRootGameObjects().First((GameObject obj) => obj.GetComponent<Camera>() != null).SetActive(true);
		}

		public static void deactivateScene(Scene scene, bool disactiveElements = false)
		{
			scene.GetRootGameObjects().First((GameObject obj) => obj.GetComponent<Camera>() != null).SetActive(false);
			if (disactiveElements)
			{
				foreach (GameObject gameObject in scene.GetRootGameObjects())
				{
					gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// GetComponentsInChildren returns the whole subtree, including inactive objects and the
		/// parent itself, so only objects whose direct parent is this one are kept.
		/// </summary>
		public static List<GameObject> childrenGameObjects(this GameObject parent)
		{
			return (from x in parent.GetComponentsInChildren<Transform>(true)
			select x.gameObject).ToList<GameObject>().FindAll((GameObject obj) => obj.transform.parent == parent.transform);
		}

		public static IEnumerator asyncActionWithDelay(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);
			action();
			yield break;
		}

		/// <summary>
		/// A fade-in starts from alpha 0 and a fade-out from the current alpha; both step by
		/// deltaTime/time each frame. A fade-out ends by deactivating the object, while a fade-in
		/// ends by pinning alpha to exactly 1.
		/// </summary>
		public static IEnumerator changeActiveWithFadeCanvasGroup(CanvasGroup canvas, float time, bool toActive)
		{
			if (toActive)
			{
				canvas.alpha = 0f;
			}
			while ((canvas.alpha < 1f && toActive) || (canvas.alpha > 0f && !toActive))
			{
				if (toActive)
				{
					canvas.alpha += Time.deltaTime / time;
				}
				else
				{
					canvas.alpha -= Time.deltaTime / time;
				}
				yield return null;
			}
			if (!toActive)
			{
				canvas.gameObject.SetActive(false);
			}
			else
			{
				canvas.alpha = 1f;
			}
			yield break;
		}

		public static IEnumerator loadScene(string name, bool saveCurrentScene = false, Action callback = null, Action<float> progressCallback = null)
		{
			// Additive loading keeps the current scene open; Single replaces it. progressCallback
			// gets op.progress once per frame until the load is done.
			AsyncOperation op = SceneManager.LoadSceneAsync(name, (!saveCurrentScene) ? LoadSceneMode.Single : LoadSceneMode.Additive);
			while (!op.isDone)
			{
				if (progressCallback != null)
				{
					progressCallback(op.progress);
				}
				yield return null;
			}
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		/// <summary>
		/// Opens the scene with that name over the active one: made active at once when it is
		/// loaded, else loaded additively by creator first.
		/// </summary>
		public static void showScene(MonoBehaviour creator, string name)
		{
			if (SceneManager.GetSceneByName(name).buildIndex != -1)
			{
				Utils.changeActiveSceneToSceneWithName(name);
				return;
			}
			creator.StartCoroutine(Utils.loadScene(name, true, () => Utils.changeActiveSceneToSceneWithName(name)));
		}
	}
}
