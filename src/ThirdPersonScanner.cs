/*
 * MonoBehaviour whose Start and Update hooks perform no work.
 */
using UnityEngine;

public class ThirdPersonScanner : MonoBehaviour
{
    public void Start()
    {
    }

    public void Update()
    {
    }
}
