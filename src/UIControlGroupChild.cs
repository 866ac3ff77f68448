/*
 * Receives pointer click, down, up and enter events, and exposes a click callback that passes the
 * child itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class UIControlGroupChild : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler
{
	public delegate void ChildEvent(UIControlGroupChild child);

	public ChildEvent OnMouseClick;
}
