/*
 * Holds the canvas, raycaster and cursor references for a mouse UI layer. A CursorMode selects
 * among a held resource stack, a toolbar buffer, or neither, each with a matching slot UI and
 * runtime value.
 */
using UnityEngine;
using UnityEngine.UI;


public partial class MouseUICanvas : MonoBehaviour
{
	[SerializeField]
	public Canvas myCanvas;
	[SerializeField]
	public GraphicRaycaster myRaycaster;
	[SerializeField]
	public RectTransform canvas;
	[SerializeField]
	public RectTransform topLevelRect;
	[Header("Cursor Visuals")]
	[SerializeField]
	public RectTransform cursor;
	[Space(10f)]
	[SerializeField]
	public InventoryResourceSlotUI mouseStack;
	[Space(10f)]
	[SerializeField]
	public ToolbarSlotUI toolbarBuffer;
	[SerializeField]
	public CursorData cursorData;
	public CursorMode cursorMode;
	public ResourceStack _heldStack;
	public ResourceInfo _toolbarBuffer;
	/// <summary>
	/// Marked Serializable so that the texture and hotspot can be edited in the inspector as part
	/// of the owning component.
	/// </summary>
	[System.Serializable]
	public class CursorData
	{
		public Texture2D texture;
		public Vector2 hotspot;
	}
	/// <summary>
	/// NONE comes last, so its int value is 2, and a zero-initialised cursorMode is MOUSE_STACK
	/// rather than NONE.
	/// </summary>
	public enum CursorMode
	{
		MOUSE_STACK,
		TOOLBAR_BUFFER,
		NONE
	}
}
