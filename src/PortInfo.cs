/*
 * Empty serializable struct with no fields.
 */
using System;

[Serializable]
public struct PortInfo
{
}
