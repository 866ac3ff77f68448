/*
 * Unity component that stores an integer id, exposed through a property and set with SetId.
 */
using UnityEngine;

public class MultiplayerGameplayObject : MonoBehaviour
{
    public int _uniqueId;

    public int uniqueId
    {
        get => _uniqueId;
        set => _uniqueId = value;
    }

    public void SetId(int id)
    {
        uniqueId = id;
    }
}
