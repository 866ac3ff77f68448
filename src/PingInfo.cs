/*
 * Shows another player's ping on each client. ProcessOnClient returns on the sender's own client;
 * elsewhere it recolours and rescales the sender's impact particles, then hides the sender's
 * trail, scan line and last impact, and the local trail when the sender has one. It then shows a
 * location marker through LaserPingTool using a fresh PingInfo copy and stops the particles. If
 * the sender's scan impact reports the target resource, it also displays that resource on the
 * local scan impact.
 */
using Mirror;
using UnityEngine;

[System.Serializable]
public class PingInfo : NetworkActionInfo
{
    public Vector3 origin;
    public Vector3 target;
    public UnityEngine.Vector3 hitNormal;
    /// <summary>
    /// Set by the host from the sending connection; it serves both as the self-skip test and as the
    /// key for the player lookup.
    /// </summary>
    public uint shooterNetId;

    public string targetName;
    public int targetResourceId;

    /// <summary>
    /// These display fields are copied as they are into the indicator, except uiColor, which
    /// LocationIndicator replaces with the color it is given.
    /// </summary>
    public Transform vehicle;
    public Sprite icon;
    public int distance;
    public float normalizedTimeOnScreen;
    public Color uiColor;
    public bool isInteractibleEntity;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        // On the client whose local player sent the ping, nothing here runs.
        if(NetworkClient.localPlayer.netId == shooterNetId)
        {
            return;
        }

        NetworkedPlayer other = NetworkLibrary.GetPlayer(shooterNetId);
        LineRenderer renderer = other.m_ScanLineRenderer;

        ParticleSystem ps = other.m_ScanImpactClientFx;
        // MainModule is a struct view onto the particle system, so setting startColor on the copy
        // still changes the system itself.
        ParticleSystem.MainModule psm = ps.main;

        psm.startColor = other.m_ScanFxColor;
        ps.transform.localScale = Vector3.one * other.m_ScanImpactFxScale;

        ScanImpact otherScanImpact = other.CachedScan.GetComponent<ScanImpact>();
        ScanImpact ourScanImpact = NetworkLibrary.LocalPlayer.CachedScan;
        
        // The local trail is turned off only when the sender's trail exists.
        if(otherScanImpact.VFX.Trail != null)
        {
            if(ourScanImpact.VFX.Trail != null)
            {
                ourScanImpact.VFX.Trail.SetActive(false);
            }

            otherScanImpact.VFX.Trail.SetActive(false);
        }

        renderer.gameObject.SetActive(false);
        otherScanImpact.VFX.Last_Impact.gameObject.SetActive(false);

        // The target name is upper-cased, and the sender's scan impact color replaces this info's
        // uiColor.
        LocationIndicator(targetName.ToUpper(), targetResourceId, target, hitNormal, otherScanImpact.col);

        ps.Stop();

        // The resource display is shown only when CheckResourceAmount returns true for the target
        // resource.
        bool isMaterial = otherScanImpact.CheckResourceAmount(targetResourceId);
        if (!isMaterial)
        {
            return;
        }

        ScanImpact.DisplayResource(ourScanImpact, targetResourceId);
    }

    /// <summary>
    /// Builds a new PingInfo instead of passing this one, so the arguments can override name,
    /// resource, target, normal and color while origin, shooter and display fields are copied.
    /// </summary>
    public void LocationIndicator(string targetName, int targetResourceId, Vector3 target, Vector3 hitNormal, Color uiColor)
    {
        LaserPingTool.ShowPing(new PingInfo
        {
            origin = origin,
            target = target,
            hitNormal = hitNormal,
            shooterNetId = shooterNetId,
            targetName = targetName,
            targetResourceId = targetResourceId,
            vehicle = vehicle,
            icon = icon,
            distance = distance,
            normalizedTimeOnScreen = normalizedTimeOnScreen,
            uiColor = uiColor,
            isInteractibleEntity = isInteractibleEntity
        });
    }

    #region Utils
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"{base.ToString()} :: origin: {origin}, target:{target}";
    }
    #endregion
}
