/*
 * MonoBehaviour whose Start and Update hooks perform no work.
 */
using UnityEngine;

public class ThirdPersonSpectralCube : MonoBehaviour
{
    public void Start()
    {
    }

    public void Update()
    {
    }
}
