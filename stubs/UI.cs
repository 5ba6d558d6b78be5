// Stand-in for the game engine's UI, event system and events (not the engine itself): no
// drawing; the host selects objects and invokes buttons, and a raycast tests UI rects.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		private List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction listener in listeners.ToList())
			{
				listener();
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick { get; } = new UnityEvent();

		public bool interactable { get; set; } = true;

		public ColorBlock colors { get; set; }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem)
		{
		}

		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public int sortingLayer;
		public int sortingOrder;
	}

	public class EventSystem
	{
		public static EventSystem current { get; set; } = new EventSystem();

		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		/// <summary>
		/// Every active UI object in a loaded scene whose rect holds the position, with the sorting
		/// of its nearest Canvas, the highest order first.
		/// </summary>
		public void RaycastAll(PointerEventData eventDataPointer, List<RaycastResult> raycastResults)
		{
			// Results are appended to whatever the list already holds, whereas Unity's RaycastAll
			// clears it first.
			foreach (GameObject candidate in GameObject.live.Where(g => g.activeInHierarchy && g.running && g.transform is RectTransform))
			{
				RectTransform rectTransform = (RectTransform)candidate.transform;
				Rect rect = rectTransform.rect;
				if (!new Rect((Vector2)rectTransform.position + new Vector2(rect.x, rect.y), rect.size).Contains(eventDataPointer.position))
				{
					continue;
				}
				Canvas canvas = null;
				for (Transform parent = candidate.transform; parent != null && canvas == null; parent = parent.parent)
				{
					canvas = parent.GetComponent<Canvas>();
				}
				raycastResults.Add(new RaycastResult { gameObject = candidate, sortingLayer = canvas == null ? 0 : canvas.sortingLayerID, sortingOrder = canvas == null ? 0 : canvas.sortingOrder });
			}
			// Only sortingOrder decides the order here, whereas Unity also compares sorting layer,
			// depth and distance.
			raycastResults.Sort((a, b) => b.sortingOrder.CompareTo(a.sortingOrder));
		}
	}
}
