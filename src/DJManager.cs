/*
 * Component exposing a single on/off flag.
 */
using UnityEngine;

public class DJManager : MonoBehaviour
{
    public bool IsOn;
}
