/*
 * Component that holds the builder info being placed and collects every received item as a
 * resource stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerBuilder : MonoBehaviour
{
    public BuilderInfo machineBeingPlaced;
    public BuilderInfo blueprintBeingPlaced;
    public readonly List<ResourceStack> receivedItems = new List<ResourceStack>();

    public void RpcReceiveItem(uint receiverNetId, int resId, int amount)
    {
        // Each call appends a new stack, even when the resource already has an entry.
        receivedItems.Add(new ResourceStack(resId, amount));
    }
}
