/*
 * Declares an empty serializable struct with no fields.
 */
using System;

[Serializable]
public struct HVCPortConnection
{
}
