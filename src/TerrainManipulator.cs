using System;
using UnityEngine;

public class TerrainManipulator : MonoBehaviour
{
    public enum Mode
    {
        Remove
    }

    [Serializable]
    public class Gear
    {
    }
}
