/*
 * Serializable struct with no fields.
 */
using System;

[Serializable]
public struct ModifyOperationData
{
}
