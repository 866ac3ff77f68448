/*
 * Empty serializable class with no fields.
 */
using System;

[Serializable]
public class PooledBuildEffectData
{
}
