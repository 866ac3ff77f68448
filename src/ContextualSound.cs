/*
 * Component that tags a GameObject with a SoundType value for other code to read.
 */
using UnityEngine;

public class ContextualSound : MonoBehaviour
{
    public SoundType soundType;
}
