/*
 * Pooled particle object: a request moves it to a transform and activates it, and a release
 * deactivates it, with isRequested tracking which state it is in.
 */
using UnityEngine;

public class PoolableParticleSystem : MonoBehaviour
{
    public bool isRequested;
    public bool autoRelease;

    public void OnRequest(Transform transform, bool autoRelease)
    {
        isRequested = true;
        this.autoRelease = autoRelease;
        // The parameter hides Component.transform, so the pose is copied from the passed
        // transform.
        gameObject.transform.position = transform.position;
        gameObject.transform.rotation = transform.rotation;
        gameObject.SetActive(true);
    }

    public void OnRelease()
    {
        isRequested = false;
        gameObject.SetActive(false);
    }
}
