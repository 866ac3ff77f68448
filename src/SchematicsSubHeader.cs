/*
 * Empty asset type that recipes reference as a subheader.
 */
using UnityEngine;

public class SchematicsSubHeader : ScriptableObject
{
}
