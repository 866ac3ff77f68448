/*
 * Unity asset listing builders; ReplaceInfo picks a replacement from it by index.
 */
using UnityEngine;

public class ReplaceGroup : ScriptableObject
{
    public BuilderInfo[] buildables;
}
