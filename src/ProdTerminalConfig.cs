/*
 * Unity ScriptableObject asset storing one GameObject reference, myResourceReceiver.
 */
using UnityEngine;

public class ProdTerminalConfig : ScriptableObject
{
    public GameObject myResourceReceiver;
}
