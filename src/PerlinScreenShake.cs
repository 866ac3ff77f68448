/*
 * Empty MonoBehaviour with an empty serializable nested settings class.
 */
using System;
using UnityEngine;

public class PerlinScreenShake : MonoBehaviour
{
    [Serializable]
    public class ScreenShakeSettings
    {
    }
}
