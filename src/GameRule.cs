/*
 * Serializable pair of a string key and an integer value.
 */
using System;

[Serializable]
public class GameRule
{
    public string key;
    public int Value;
}
