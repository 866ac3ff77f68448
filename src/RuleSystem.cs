/*
 * Keeps the game-rule switches and the player-ability bitmask. KeyToGameRule maps each
 * GameRuleType to its enum name, and that name keys ActiveRules. The constructor enables every
 * rule except IncreasedLogistics and ORs the ability values of the enabled rules into the
 * PlayerAbilities category rule.
 */
using System;
using System.Collections.Generic;

public class RuleSystem
{
    public const string PlayerAbilitiesCategory = "PlayerAbilities";

    public class RuleSet
    {
        public readonly Dictionary<string, bool> enabledRules = new Dictionary<string, bool>();

        public bool GetGameRuleEnabled(string key)
        {
            // Unknown keys count as disabled.
            return enabledRules.TryGetValue(key, out bool enabled) && enabled;
        }
    }

    /// <summary>
    /// Must stay above instance. Static initializers run in text order and the constructor indexes
    /// this map, so creating instance first would hit a null map.
    /// </summary>
    public static readonly Dictionary<GameRuleType, string> KeyToGameRule = CreateGameRuleKeys();

    public static RuleSystem instance = new RuleSystem();

    public readonly RuleSet ActiveRules = new RuleSet();
    public readonly Dictionary<string, GameRule> categories = new Dictionary<string, GameRule>();

    static Dictionary<GameRuleType, string> CreateGameRuleKeys()
    {
        Dictionary<GameRuleType, string> keys = new Dictionary<GameRuleType, string>();
        foreach (GameRuleType rule in Enum.GetValues(typeof(GameRuleType)))
            keys[rule] = rule.ToString();
        return keys;
    }

    public RuleSystem()
    {
        int abilities = 0;
        foreach (GameRuleType rule in Enum.GetValues(typeof(GameRuleType)))
        {
            if (rule != GameRuleType.IncreasedLogistics)
                abilities |= GameRuleUtils.AbilityKeyToValue(rule);
            // Every enum value gets an entry, so lookups through KeyToGameRule succeed for any
            // defined GameRuleType.
            ActiveRules.enabledRules[KeyToGameRule[rule]] = rule != GameRuleType.IncreasedLogistics;
        }
        categories[PlayerAbilitiesCategory] = new GameRule { key = PlayerAbilitiesCategory, Value = abilities };
    }

    public bool TryGetCategory(string category, out GameRule rule)
    {
        return categories.TryGetValue(category, out rule);
    }

    public bool TryGetRuleFromValue(GameRuleType key, int value, out GameRuleType rule)
    {
        // The out value is always the key itself; only the returned bool says whether the key's
        // ability bits are set in value.
        rule = key;
        return (value & GameRuleUtils.AbilityKeyToValue(key)) != 0;
    }

    public bool TryGetRule(GameRuleType rule, out bool enabled)
    {
        return ActiveRules.enabledRules.TryGetValue(KeyToGameRule[rule], out enabled);
    }
}
