/*
 * Holds a string constant naming a crafting efficiency multiplier field.
 */
using UnityEngine;

public static class EGameModeFieldNames_Extensions
{
    public const string CRAFTING_EFFICIENY_MULTIPLIER = "_craftingEfficiencyMultiplier";
}
