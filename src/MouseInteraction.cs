/*
 * Holds one Action field for each pointer event whose handler interface it implements: enter,
 * exit, left click, right click, down and up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class MouseInteraction : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	public Action mouseEnterCallback;
	public Action mouseExitCallback;
	public Action mouseLeftClickCallback;
	public Action mouseRightClickCallback;
	public Action mouseDownCallback;
	public Action mouseUpCallback;
}
