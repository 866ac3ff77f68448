/*
 * Holds a global resource-display adjustment ratio that defaults to 1.
 */
using UnityEngine;

namespace Crafting
{
	public class VendingUIWithRecursiveHint : MonoBehaviour
	{
		public static float adjustmentRatioToShowResource = 1f;
	}
}
