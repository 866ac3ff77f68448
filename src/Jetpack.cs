using UnityEngine;

/// <summary>
/// Holds the on flag and references only; Update does nothing.
/// </summary>
public class Jetpack : MonoBehaviour
{
    public bool _isOn;
    [SerializeField]
    public GameObject jetpackObj;

    [SerializeField]
    public ResourceInfo resourceInfo;

    public bool isOn { get { return _isOn; } }

    // Update is called once per frame
    public void Update()
    {
    }
}
