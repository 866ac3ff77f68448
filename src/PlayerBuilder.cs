using UnityEngine;

public class PlayerBuilder : MonoBehaviour
{
    public BuilderInfo machineBeingPlaced;
    public BuilderInfo blueprintBeingPlaced;
}
