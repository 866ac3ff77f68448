/*
 * Holds cable renderer state. Set records the endpoints and tint and shows the object, Hide
 * toggles only the renderer, and OnRecycle deactivates the object and marks it idle.
 */
using UnityEngine;

public class BezierCableMesh : MonoBehaviour
{
    public Renderer targetRenderer;
    public Vector3 startPos;
    public Vector3 endPos;
    public bool useTintColor;
    public bool isIdle;

    public void Set(Vector3 start, bool useTint)
    {
        // With a single point, the cable starts and ends at the same position.
        Set(start, useTint, start);
    }

    public void Set(Vector3 start, bool useTint, Vector3 end)
    {
        startPos = start;
        endPos = end;
        useTintColor = useTint;
        isIdle = false;
        gameObject.SetActive(true);
    }

    public void Hide(bool hide)
    {
        if (targetRenderer != null)
            targetRenderer.enabled = !hide;
    }

    public void OnRecycle()
    {
        isIdle = true;
        gameObject.SetActive(false);
    }
}
