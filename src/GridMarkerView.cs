/*
 * Serializable pair of GameObject references, one for the valid option and one for the invalid
 * option.
 */
using System;
using UnityEngine;

[Serializable]
public class GridMarkerView
{
    public GameObject isValidSpecialCubeOption;
    public GameObject isInvalidSpecialCubeOption;
}
