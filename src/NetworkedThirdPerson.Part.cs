/*
 * Shows or hides a third-person player's meshes and name tag, and delays the hit reaction by the
 * time a shot takes to travel.
 */
using System.Collections;
using UnityEngine;

public partial class NetworkedThirdPerson
{
    public const float SHOT_SPEED = 200f;

    public ShootInfo lastShotTaken;

    public void DisplayPlayer(bool oldValue, bool newValue)
    {
        displayModel = newValue;
        foreach (SkinnedMeshRenderer mesh in meshes)
        {
            if (mesh)
                mesh.enabled = newValue;
        }
        if (nameDisplay)
            nameDisplay.gameObject.SetActive(newValue);
    }

    public IEnumerator WaitForShotImpactTime(ShootInfo shootInfo)
    {
        // Travel time is distance over SHOT_SPEED, so a 50-unit shot waits 0.25 s; zero distance
        // skips the wait. A hit is not animated while the player is invulnerable or shielded.
        float travelTime = Vector3.Distance(shootInfo.origin, shootInfo.target) / SHOT_SPEED;
        if (travelTime > 0f)
            yield return new WaitForSeconds(travelTime);
        lastShotTaken = shootInfo;
        if (!cachedIsInvulnerable && !cachedHasShield && animator && animator.anim)
            animator.anim.SetTrigger("Hit");
    }
}
