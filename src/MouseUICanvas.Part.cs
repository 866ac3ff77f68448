public partial class MouseUICanvas
{
	/// <summary>
	/// Runs after all updates each frame. It shows mouseStack only while the shared
	/// MouseCursorBuffer is active, and then refreshes it with the held resource and amount.
	/// </summary>
	public void LateUpdate()
	{
		MouseCursorBuffer held = MouseCursorBuffer.instance;
		cursorMode = held.isActive ? CursorMode.MOUSE_STACK : CursorMode.NONE;
		_heldStack = held.uiStack;
		mouseStack.gameObject.SetActive(cursorMode == CursorMode.MOUSE_STACK);
		if (cursorMode == CursorMode.MOUSE_STACK)
		{
			mouseStack.Set(_heldStack.resourceId, _heldStack.amount);
		}
	}
}
