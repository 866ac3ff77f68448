/*
 * Reads Rewired input for player 0 and broadcasts when the last active device switches between
 * joystick and non-joystick. Update compares against lastInputWasController, so
 * OnKeyOrButtonAction fires only on a change and passes true for a joystick.
 */
using System;
using Rewired;
using UnityEngine;

public class ExtInputManager : MonoBehaviour
{
	public const string X_BUTTON_YBX_A = nameof(X_BUTTON_YBX_A);
	public const string Y_BUTTON_YBX_X = nameof(Y_BUTTON_YBX_X);

	public static ExtInputManager instance;

	public static event Action<bool> OnKeyOrButtonAction;

	public int JoystickCount;

	public bool lastInputWasController;

	public void Awake()
	{
		instance = this;
	}

	public bool GetButtonDown(string actionName)
	{
		// Always queries player index 0, so other Rewired players are ignored.
		return ReInput.players.GetPlayer(0).GetButtonDown(actionName);
	}

	public Vector2 GetStickL()
	{
		Rewired.Player player = ReInput.players.GetPlayer(0);
		return new Vector2(player.GetAxisRaw("Move Horizontal"), player.GetAxisRaw("Move Vertical"));
	}

	public Vector2 GetStickR()
	{
		Rewired.Player player = ReInput.players.GetPlayer(0);
		return new Vector2(player.GetAxisRaw("Look Horizontal"), player.GetAxisRaw("Look Vertical"));
	}

	public void Update()
	{
		// Every controller type other than Joystick counts as false.
		bool isController = ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick;
		if (isController != lastInputWasController)
		{
			lastInputWasController = isController;
			OnKeyOrButtonAction?.Invoke(isController);
		}
	}
}
