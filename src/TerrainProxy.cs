/*
 * Scene singleton that raycasts for the manipulator against colliders on Unity's default raycast
 * layers.
 */
using UnityEngine;

public class TerrainProxy : MonoBehaviour
{
    public static TerrainProxy instance;

    public void Awake()
    {
        instance = this;
    }

    public bool RaycastManipulator(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
    {
        return Physics.Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
    }

    public Vector3 RaycastManipulator(Vector3 origin, Vector3 direction, float maxDistance)
    {
        if (RaycastManipulator(origin, direction, out RaycastHit hitInfo, maxDistance))
        {
            // Returns the offset from origin to the hit point, or direction scaled to maxDistance
            // when nothing is hit.
            return hitInfo.point - origin;
        }
        return direction.normalized * maxDistance;
    }
}
