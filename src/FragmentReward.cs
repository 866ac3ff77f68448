/*
 * Serializable pair linking a fragment ID string to an unlock ID.
 */
using System;

[Serializable]
public struct FragmentReward
{
    public string fragmentID;
    public int unlockID;
}
