/*
 * Extension methods that classify a BuilderInfo.BuildMode value for placement logic. ToIndex turns
 * a mode into a small index from 0 to 4, and the predicates group modes by orientation, by line
 * versus plane, and by whether several pieces can be placed at once. Every method tests for one
 * exact enum value. A combined flags value, such as HorizontalPlane|VerticalPlane, therefore
 * matches no case and takes the fallback of 0 or false.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class BuildModeExtensions
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int ToIndex(this BuilderInfo.BuildMode buildMode)
	{
		// Only five indices exist: the diagonal and forced-axis line modes all share index 2 with
		// HorizontalLine, so the index cannot tell them apart. None, Default and any value with
		// several bits set give 0; for example HorizontalPlane|HorizontalLine (6) falls through to
		// the discard arm.
		return buildMode switch
		{
			BuilderInfo.BuildMode.Default => 0, 
			BuilderInfo.BuildMode.HorizontalPlane => 1, 
			BuilderInfo.BuildMode.HorizontalLine => 2, 
			BuilderInfo.BuildMode.VerticalPlane => 3, 
			BuilderInfo.BuildMode.VerticalLine => 4, 
			BuilderInfo.BuildMode.DiagonalPlane => 2, 
			BuilderInfo.BuildMode.DiagonalLine => 2, 
			BuilderInfo.BuildMode.HorizontalLineForcedX => 2, 
			BuilderInfo.BuildMode.HorizontalLineForcedZ => 2, 
			_ => 0, 
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CanBeMultiPlaced(this BuilderInfo.BuildMode buildMode)
	{
		// Every named mode except None and Default can be multi-placed, so this is true for
		// exactly eight single-bit values.
		return buildMode switch
		{
			BuilderInfo.BuildMode.HorizontalPlane => true, 
			BuilderInfo.BuildMode.HorizontalLine => true, 
			BuilderInfo.BuildMode.VerticalPlane => true, 
			BuilderInfo.BuildMode.VerticalLine => true, 
			BuilderInfo.BuildMode.DiagonalPlane => true, 
			BuilderInfo.BuildMode.DiagonalLine => true, 
			BuilderInfo.BuildMode.HorizontalLineForcedX => true, 
			BuilderInfo.BuildMode.HorizontalLineForcedZ => true, 
			_ => false, 
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsHorizontal(this BuilderInfo.BuildMode buildMode)
	{
		// Both forced-axis line modes count as horizontal, along with HorizontalPlane and
		// HorizontalLine. A mode can therefore be both IsHorizontal and IsLine.
		if (buildMode != BuilderInfo.BuildMode.HorizontalPlane && buildMode != BuilderInfo.BuildMode.HorizontalLine && buildMode != BuilderInfo.BuildMode.HorizontalLineForcedX)
		{
			return buildMode == BuilderInfo.BuildMode.HorizontalLineForcedZ;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsVertical(this BuilderInfo.BuildMode buildMode)
	{
		if (buildMode != BuilderInfo.BuildMode.VerticalPlane)
		{
			return buildMode == BuilderInfo.BuildMode.VerticalLine;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsDiagonal(this BuilderInfo.BuildMode buildMode)
	{
		if (buildMode != BuilderInfo.BuildMode.DiagonalPlane)
		{
			return buildMode == BuilderInfo.BuildMode.DiagonalLine;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsLine(this BuilderInfo.BuildMode buildMode)
	{
		// Covers line modes of every orientation, including the two forced-axis horizontal lines.
		// Plane modes, Default and None give false.
		return buildMode switch
		{
			BuilderInfo.BuildMode.HorizontalLine => true, 
			BuilderInfo.BuildMode.VerticalLine => true, 
			BuilderInfo.BuildMode.DiagonalLine => true, 
			BuilderInfo.BuildMode.HorizontalLineForcedX => true, 
			BuilderInfo.BuildMode.HorizontalLineForcedZ => true, 
			_ => false, 
		};
	}
}
