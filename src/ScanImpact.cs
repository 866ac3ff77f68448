/*
 * Scan-hit effect holding trail and impact visuals, a color, and the id of the resource it shows.
 */
using System;
using UnityEngine;

public class ScanImpact : MonoBehaviour
{
    [Serializable]
    public class ScanVFX
    {
        public GameObject Trail;
        public ParticleSystem Last_Impact;
    }

    public ScanVFX VFX = new ScanVFX();
    public Color col = Color.white;
    /// <summary>
    /// -1 until DisplayResource sets an id.
    /// </summary>
    public int displayedResourceId = -1;

    public bool CheckResourceAmount(int resourceId)
    {
        // True only when the id resolves to a real resource other than nullInfo; it checks
        // existence, not quantity.
        return GameData.instance != null && GameData.instance.TryGetResource(resourceId, out ResourceInfo info) && info != ResourceInfo.nullInfo;
    }

    public static void DisplayResource(ScanImpact scanImpact, int resourceId)
    {
        scanImpact.displayedResourceId = resourceId;
    }
}
