/*
 * Keeps a serializable inventory count and copies it into its counter text when
 * SetMachineInventoryCounter is called.
 */
using System;

[Serializable]
public class CarouselUIController
{
    public int numberOnMachineInventory;
    public string machineInventoryCounterText = "0";

    public void SetMachineInventoryCounter()
    {
        machineInventoryCounterText = numberOnMachineInventory.ToString();
    }
}
