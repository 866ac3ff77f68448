using System;
using System.Collections.Generic;
using UnityEngine;

public class TechTreeCategoryContainer : MonoBehaviour
{
    public CanvasGroup myCanvas;
    public RectTransform myXfm;
    public RectTransform nodesXfm;
	public RectTransform linesXfm;
	public TechTreeDependencyLine dependencyLinePrefab;

    public int _index;
    public TechTreeGrid _myGrid;

    public List<TechTreeDependencyLine> allDepLines;

    public List<int> categoryMapping { get { return _myGrid.mappingList[_index]; } }

    #region PUBLIC INTERFACE
    public void Init(Unlock.TechCategory category, TechTreeGrid grid)
    {
        _myGrid = grid;
    }
    
    public void SetActive()
    {
        myCanvas.ToggleActiveState(true);
    }

    public void Hide()
    {
        myCanvas.ToggleActiveState(false);
    }

	public void InitDependencyLines(in TechTreeNode[] allNodes, in List<int> categoryMapping)
	{
		var filteredNodes = new List<TechTreeNode>();
		for (int i = 0; i < allNodes.Length; i++)
		{
			var node = allNodes[i];
			if (!categoryMapping.Contains(node.nodeUnlock.UniqueId))
				continue;
			
			filteredNodes.Add(node);
		}
		
		for (int i = 0; i < allNodes.Length; i++)
        {
            var node = allNodes[i];
            
            if (!categoryMapping.Contains(node.nodeUnlock.UniqueId)) 
                continue;

            #if UNITY_EDITOR
            if (dependencyLinePrefab == null)
            {
                Debug.LogError($"dependencyLinePrefab was null in {_myGrid.rootContainer.name}");
                continue;
            }

            if (linesXfm == null)
            {
                Debug.LogError($"linesXfm was null in {_myGrid.rootContainer.name}");
                continue;
            }
            #endif
            
            var newLine = GameObject.Instantiate(dependencyLinePrefab, linesXfm);
            newLine.transform.SetParent(linesXfm);
            newLine.transform.position = Vector3.zero;
            newLine.transform.localPosition = Vector3.zero; 
            newLine.transform.localEulerAngles = Vector3.zero;
            newLine.transform.localScale = Vector3.one;

            allDepLines.Add(newLine);

            var requiredNode = filteredNodes.Find(n => node.nodeUnlock.prerequisiteIDs.Contains(n.nodeUnlock.UniqueId));

            if (requiredNode == null)
            {
                requiredNode = node;
            }
                

            newLine.InitDependencyLine(node, requiredNode);
        }
	}

    public void SetFocused(bool shouldBeFocused)
    {
        myCanvas.ToggleActiveState(shouldBeFocused);
        myCanvas.interactable = shouldBeFocused;
    }
    
    public void RefreshState(Unlock selectedUnlock)
    {
        int len = allDepLines.Count;
        for (int i = 0; i < len; i++)
        {
            allDepLines[i]?.RefreshState(selectedUnlock);
        }
    }
    #endregion
}
