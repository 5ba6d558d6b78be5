using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick: a drag gives the pointer's offset from the stick's centre against half its
/// size, at most 1 long; releasing it gives zero.
/// </summary>
public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler
{
	public Vector3 InputVector { get; private set; }

	public void OnDrag(PointerEventData eventData)
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		Vector2 offset = eventData.position - (Vector2)rectTransform.position;
		Vector3 input = new Vector3(offset.x / (rectTransform.rect.width / 2f), offset.y / (rectTransform.rect.height / 2f));
		if (input.magnitude > 1f)
		{
			input.Normalize();
		}
		InputVector = input;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		InputVector = Vector3.zero;
	}
}
