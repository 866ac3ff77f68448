/*
 * Construction HUD that registers itself as the static singleton on Awake, so the last instance to
 * wake wins. It can show its buildable grid when one is assigned.
 */
using UnityEngine;

public class ConstructionHUD : MonoBehaviour
{
    public class CurvesWindow
    {
        public GameObject windowParent;
    }

    public static ConstructionHUD Singleton;

    public GameObject buildableGrid;
    public GameObject[] buildablePages;
    public CurvesWindow curves = new CurvesWindow();

    public void Awake()
    {
        Singleton = this;
    }

    public void DisplayBuildableGrid()
    {
        if (buildableGrid != null)
            buildableGrid.SetActive(true);
    }
}
