/*
 * Logs a startup failure for the given subsystem, worded differently when no valid client was
 * present.
 */
using UnityEngine;

public static class TechInitMgr
{
	public enum InitFailedReason
	{
		Steam
	}

	public static void InitFailedAction(InitFailedReason reason, bool clientInvalid = false)
	{
		Debug.LogError(clientInvalid ? reason + " started without a valid client." : reason + " failed to start.");
	}
}
