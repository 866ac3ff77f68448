using System.Collections.Generic;
using UnityEngine;

public partial class PlayerToolbar : MonoBehaviour
{
    public int currentHotbarSelection;
    public List<int> slotResIds = new List<int>();

    public void OnResourceRemoved(int resId)
    {
        for (int i = 0; i < slotResIds.Count; i++)
        {
            if (slotResIds[i] == resId)
            {
                slotResIds[i] = -1;
            }
        }
    }
}
