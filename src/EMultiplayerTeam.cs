/*
 * Byte-sized team identifiers; no member has value 5, so ProductionTerminal is 6, and None is 8
 * rather than 0, which is Loot.
 */
using System;

[Serializable]
public enum EMultiplayerTeam : byte
{
    Loot                          = 0,
    Team_1                        = 1,
    Team_2                        = 2,
    Team_3                        = 3,
    Team_4                        = 4,
    ProductionTerminal            = 6,
    RandomTeam                    = 7,
    None                          = 8,
}
