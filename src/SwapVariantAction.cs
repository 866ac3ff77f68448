using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Variant swap request; it holds a variantIndex of its own next to the one in info.
/// </summary>
[Serializable]
public class SwapVariantAction : NetworkAction
{
	public SwapVariantInfo info;

	public int variantIndex;
}
