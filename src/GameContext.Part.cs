/*
 * Part of GameContext holding a cursor buffer for picked-up objects and a danger-confirmation
 * object.
 */
using UnityEngine;

public partial class GameContext
{
    public MouseCursorBuffer pickedUpObjectCount = new MouseCursorBuffer();
    public GameObject confirmDangerActive;
}
