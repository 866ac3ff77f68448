/*
 * Network payload that, when processed on a client, sets the sending player's upgrade level if
 * that player is found, and marks the action processed either way.
 */
using System;

[Serializable]
public class CheatUpgradeInfo : NetworkActionInfo
{
    public int upgradeType;
    public float upgradeLevel;

    public override void ProcessOnClient()
    {
        NetworkLibrary.GetPlayer(senderNetId)?.SetUpgradeLevel(upgradeType, upgradeLevel);
        ActionProcessed = true;
    }

    public override string ToString()
    {
        return $"{nameof(upgradeType)}: {upgradeType}, {nameof(upgradeLevel)}: {upgradeLevel}";
    }
}
