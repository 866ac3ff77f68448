/*
 * Component that tags an object with its resource type and a terrain-check flag.
 */
using UnityEngine;

public class DestructibleData : MonoBehaviour
{
    public ResourceInfo resourceType;
    public bool checkNearbyTerrain;
}
