/*
 * Adjusts the axle connector objects on a hologram preview: a connector's port length can be set
 * by index, and hiding first resets every port length to its connector size, at least 1, then
 * deactivates it.
 */
using UnityEngine;

public class AxleConnectorHologramPreview : HologramPreview
{
    // For now, these are just here since they are always used...
    [Header("Port Connections")]
    public GameObject[] axleConnectors;

    public void SetConnectorLength(int index, int length)
    {
        // An index at or past the end of the array is ignored, so callers may pass a port index
        // the preview has no connector for.
        if (index < axleConnectors.Length)
            axleConnectors[index].GetComponent<AxleConnector>().axlePortResource.length = length;
    }

    public void HideConnectors()
    {
        for (int i = 0; i < axleConnectors.Length; i++)
        {
            axleConnectors[i].GetComponent<AxleConnector>().axlePortResource.length = Mathf.Max(axleConnectors[i].GetComponent<AxleConnector>().size, 1);
            axleConnectors[i].SetActive(false);
        }
    }
}
