/*
 * Component that gives an object a resource type and a scan time.
 */
using UnityEngine;

public class ScannableData : MonoBehaviour
{
    public ResourceInfo resourceType;
    public float scanTime;
}
