/*
 * Draws the connector between a target tech node and the node it requires, using Image segments
 * created under lineParent, and recolours it as the selection changes. InitDependencyLine stores
 * both nodes and builds the geometry once. It sizes and centres lineParent between them, adds left
 * and right half segments when the required recipe is revealed, then picks vertical and horizontal
 * segments and up or down arrow heads from the nodes' positions and dependency counts.
 * RefreshState later resets every segment and then overrides segment and arrow colours for the
 * selected unlock and the target's blocker state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechTreeDependencyLine : MonoBehaviour
{
    public CanvasGroup myCanvas;
    
    [Space(10)]
    public Image lineSegmentPrefab;
    public RectTransform lineParent;
    
    [Space(10)]
    [SerializeField] public CanvasGroup leftArrowCG;
    [SerializeField] public Image leftArrowImg;
    [SerializeField] public CanvasGroup rightArrowCG;
    [SerializeField] public Image rightArrowImg;
    [SerializeField] public CanvasGroup upArrowCG;
    [SerializeField] public Image upArrowImg;
    [SerializeField] public CanvasGroup downArrowCG;
    [SerializeField] public Image downArrowImg;

    [Space(10)]
    [SerializeField] public float lineWidth;
    [SerializeField] public float bottomRise;
    
    public TechTreeNode _targetTech;
    public TechTreeNode _requiredTech;

    /// <summary>
    /// Every segment created by InitLineSegments, in creation order. RefreshState reactivates and
    /// recolours them.
    /// </summary>
    public List<Image> _lineSegments;

    public bool _isFaded;

    #region PUBLIC INTERFACE
    public void InitDependencyLine(TechTreeNode targetTech, TechTreeNode requiredTech)
    {
        _targetTech = targetTech;
        _requiredTech = requiredTech;

        InitLineSegments();
    }

    public void InitLineSegments()
    {
        // The width is the difference in anchored Y between target and required, which is negative
        // when the target sits lower; the height is lineWidth. Example: a target at y 300 and a
        // required node at y 100 give a 200 by lineWidth rect.
        lineParent.sizeDelta = new Vector2(_targetTech.xfm.anchoredPosition.y - _requiredTech.xfm.anchoredPosition.y, lineWidth);
        // The midpoint of the two nodes' local positions, lowered by bottomRise. Example: nodes at
        // (0,300) and (0,100) with bottomRise 10 give (0,190).
        lineParent.localPosition = (_targetTech.xfm.localPosition + _requiredTech.xfm.localPosition) / 2f - new Vector3(0, bottomRise, 0);
        
        bool on = _requiredTech == _targetTech;
        // The container passes the node itself as required when it finds no prerequisite, and that
        // self-line has its canvas hidden.
        myCanvas.ToggleActiveState(!on);

        // The left arrow is white when the target recipe is revealed and black otherwise.
        leftArrowImg.color = _targetTech.recipe.recipe.VisibleForReveal() ? Color.white : Color.black;

	var yDistance = Mathf.Abs(_targetTech.xfm.anchoredPosition.y - _requiredTech.xfm.anchoredPosition.y);
    var deltaYRequired = Mathf.Abs((_requiredTech.depth - _requiredTech.myContainer._index) * 
                                   (_requiredTech.xfm.rect.width + 34));
    
    var len = Mathf.Max(_targetTech.myContainer._index - 1, 0) * 
              (_targetTech.xfm.rect.width + 34) +
              _targetTech.xfm.rect.width - 128 + 17;

	var n1 = _targetTech.recipe.name == "robot control panel recipe";
    if (n1)
	    Debug.Log($"length before: {len}", this);

	len -= deltaYRequired + 17;
	if (len == 0)
		len = yDistance;

	var n2 = _requiredTech.recipe.recipe.VisibleForReveal();
	if (n2)
	{
	    var angleX = _targetTech.xfm.localEulerAngles.x - 90f;
	    var sin = Mathf.Sin(angleX * Mathf.Deg2Rad) * Mathf.Deg2Rad * _targetTech.xfm.rect.height / 2f - 3;

		var lineLength = (len + 17) - sin  - _requiredTech.xfm.rect.width/2;
		
	    var newLineL = GameObject.Instantiate(lineSegmentPrefab, lineParent);
	    newLineL.gameObject.name = $"LINEL-{_requiredTech.recipe.resultName}-{_targetTech.recipe.resultName}";
	    newLineL.transform.SetParent(lineParent);
	    newLineL.transform.position = Vector3.zero;
	    newLineL.transform.localScale = new Vector3(1, 1, 1);
	    newLineL.color = Unlock.GetCategoryColor(_requiredTech.recipe.recipe.unlock.category);
	    // The left half is half of lineParent's width, centred at minus half the width. Example: a
	    // 200-wide parent gives a 100-wide segment at x -100.
	    newLineL.GetComponent<RectTransform>().sizeDelta = new Vector2(
			lineParent.rect.size.x / 2,
			lineParent.rect.size.y);
	    newLineL.GetComponent<RectTransform>().localPosition = new Vector3(
			-lineParent.rect.size.x / 2,
			0);
	    _lineSegments.Add(newLineL);
    
	    var newLineR = GameObject.Instantiate(lineSegmentPrefab, lineParent);
	    newLineR.gameObject.name = $"LINER-{_requiredTech.recipe.resultName}-{_targetTech.recipe.resultName}";
	    newLineR.transform.SetParent(lineParent);
	    newLineR.transform.position = Vector3.zero;
	    newLineR.transform.localScale = new Vector3(1, 1, 1);
	    newLineR.color = Unlock.GetCategoryColor(_requiredTech.recipe.recipe.unlock.category);
	    // The right half is one unit narrower and sits at width/4 - 0.5, so a 200-wide parent
	    // gives a 99-wide segment at x 49.5. RefreshState uses that exact x to recognise this
	    // segment.
	    newLineR.GetComponent<RectTransform>().sizeDelta = new Vector2(
		    lineParent.rect.size.x / 2 - 1,
		    lineParent.rect.size.y);
	    newLineR.GetComponent<RectTransform>().localPosition = new Vector3(
		    lineParent.rect.size.x / 4 - 0.5f,
		    0);
	    _lineSegments.Add(newLineR);

		// The left arrow is switched on here only when the required recipe is revealed.
		leftArrowCG.ToggleActiveState(true);
	}
	    
        //If only one, no drag needed
        if (_targetTech == _requiredTech)
        {
            // When both ends are the same node, no arrow heads show and no vertical or horizontal
            // segment is built.
            upArrowCG.ToggleActiveState(false);
	        downArrowCG.ToggleActiveState(false);
	        return;
        }
        
        // The target's position in its category's node list. A value of 1 skips the horizontal
        // segment below, and a value of -1 (not found) still builds it.
        var idx = _targetTech.myContainer._myGrid.allNodesInCategory(_targetTech.outputRecipe.unlock.category).IndexOf(_targetTech);
        var myIndex = _targetTech.depth - 1;
        var xDistance = (_targetTech.xfm.rect.width + _requiredTech.xfm.rect.width) / 2;
        var rightO = n2 ? 34 : 131;
        // The horizontal length is (depth - 1) times 34 when n2 holds, or times 131 otherwise,
        // minus the average of the two node widths. Example: depth 3, n2 true and both widths 100
        // give 2 * 34 - 100 = -32.
        var lineRiseH = myIndex * rightO - xDistance;

        // Vertical rise: the gap between the two nodes' category list indices, at least 1, times
        // 128, plus 34 per depth step, plus 17. Example: an index gap of 2 at depth 3 gives 256 +
        // 68 + 17 = 341.
        var lineRiseV = Mathf.Max(Mathf.Abs(idx - _requiredTech.myContainer._myGrid.allNodesInCategory(_requiredTech.outputRecipe.unlock.category).IndexOf(_requiredTech)), 1) * 128 + myIndex * 34 + 17;
        if (n1) Debug.Log($"Index:  {myIndex},     xDistance:  {xDistance},       lineRise = {lineRiseV}");

        var topHasNoDependencies = (_targetTech.dependsOn.Count <= 1);
        // A target with at most one dependency takes its direction from whether it sits below
        // lineParent in world Y. Otherwise the direction is up when the required node is higher.
        var arrowsUpAndDownIsUp = topHasNoDependencies ? _targetTech.transform.position.y - lineParent.position.y < 0 : 
                                        (_requiredTech.xfm.anchoredPosition.y > _targetTech.xfm.anchoredPosition.y ? true : false);
        
        // False when the required node's output recipe is revealed; otherwise the opposite of the
        // direction flag.
        var upArrowIsPresentOnRequired = _requiredTech.outputRecipe.VisibleForReveal() ?
                                            false
                                            :
                                            !arrowsUpAndDownIsUp;
                                            
        // True only when n2 holds and the direction is up.
        var downArrowIsPresentOnRequired = !n2 ? 
                                            false 
                                            : 
                                            arrowsUpAndDownIsUp;


        //Process is: Draw from Target to Required (out)
        //  but color needs to be from Required to Target (in)

        //Switch from requiredTech to targetTech when the "TAIL" UI is opposite
        var discoveredOut = n2 && n2 != _targetTech.outputRecipe.VisibleForReveal();
        upArrowCG.ToggleActiveState(arrowsUpAndDownIsUp);
        // Resolves to the required node's category colour whenever n2 is true, and to the target's
        // otherwise.
        upArrowImg.color = discoveredOut ? n2 ? 
            Unlock.GetCategoryColor(_requiredTech.outputRecipe.unlock.category) : 
            Unlock.GetCategoryColor(_targetTech.outputRecipe.unlock.category)
            :
            n2 ? Unlock.GetCategoryColor(_requiredTech.outputRecipe.unlock.category) : 
            Unlock.GetCategoryColor(_targetTech.outputRecipe.unlock.category);

        downArrowCG.ToggleActiveState(!arrowsUpAndDownIsUp && !topHasNoDependencies);
        // discoveredOut needs n2, so this gives the required node's colour when discoveredOut is
        // set. It gives the target's colour when n2 holds without discoveredOut, and the required
        // node's colour when n2 is false.
        downArrowImg.color = discoveredOut ?
            n2 ? Unlock.GetCategoryColor(_requiredTech.outputRecipe.unlock.category) :
            Unlock.GetCategoryColor(_targetTech.outputRecipe.unlock.category)
            :
            n2 ? Unlock.GetCategoryColor(_targetTech.outputRecipe.unlock.category) :
                    Unlock.GetCategoryColor(_requiredTech.outputRecipe.unlock.category);

        //Right, now to turn our above bools into arrow "HEAD" UI; to remove the mismatched unlocked color issue
        upArrowCG.ToggleActiveState(upArrowIsPresentOnRequired && !topHasNoDependencies);
        // Together with the up-arrow call just before, this sets the final visibility of both
        // heads. It replaces the state set above, but the colours chosen above stay.
        downArrowCG.ToggleActiveState(downArrowIsPresentOnRequired);

        // isUp flips the sign of the vertical and horizontal segment offsets so they point toward
        // the required node.
        var isUp = _requiredTech.xfm.localPosition.y > _targetTech.xfm.localPosition.y;
        if (n2)
        {
		    var newLineV = GameObject.Instantiate(lineSegmentPrefab, lineParent);
		    newLineV.gameObject.name = $"LINEV-{_requiredTech.recipe.resultName}-{_targetTech.recipe.resultName}";
		    newLineV.transform.SetParent(lineParent);
		    newLineV.transform.position = Vector3.zero;
		    newLineV.transform.localScale = new Vector3(1, 1, 1);
		    newLineV.color = Unlock.GetCategoryColor(_requiredTech.recipe.recipe.unlock.category);
		    // Height is lineRiseV + 13 - lineWidth - 4, placed at x ±width/2 and y ±(lineRiseV -
		    // lineWidth)/2. Example: lineRiseV 341 and lineWidth 4 give a height of 346 at y
		    // ±168.5.
		    newLineV.GetComponent<RectTransform>().sizeDelta = new Vector2(
				lineWidth,
				lineRiseV + 13 - lineWidth - 4);
		    newLineV.GetComponent<RectTransform>().localPosition = new Vector3(
				(lineParent.rect.size.x / 2) * (isUp ? 1f : -1f),
				(lineRiseV - lineWidth) / 2 * (isUp ? 1f : -1f));
		    _lineSegments.Add(newLineV);
        }
        
        // The horizontal segment is skipped only when the target is at index 1 in its category
        // list.
        if (idx != 1)
        {
            var newLineH = GameObject.Instantiate(lineSegmentPrefab, lineParent);
            newLineH.gameObject.name = $"LINEH-{_requiredTech.recipe.resultName}-{_targetTech.recipe.resultName}";
            newLineH.transform.SetParent(lineParent);
            newLineH.transform.position = Vector3.zero;
            newLineH.transform.localScale = new Vector3(1, 1, 1);
            newLineH.color = Unlock.GetCategoryColor(_requiredTech.outputRecipe.unlock.category);
            // lineRiseH long, placed at the opposite X end from the vertical segment and at Y
            // ±lineRiseV, which is the top or bottom of that rise.
            newLineH.GetComponent<RectTransform>().sizeDelta = new Vector2(
				lineRiseH,
				lineWidth);
            newLineH.GetComponent<RectTransform>().localPosition = new Vector3(
				(-lineParent.rect.size.x / 2) * (isUp ? 1f : -1f),
				lineRiseV * (isUp ? 1f : -1f));
            _lineSegments.Add(newLineH);
        }
    }

    public void ShowHighlightState(bool isHighlighted)
    {
    }

    /// <summary>
    /// Shows every segment again in its built colour, then recolours the lines and arrows according
    /// to which node is selected and the state of each node.
    /// </summary>
    public void RefreshState(Unlock selectedUnlock)
    {
        bool relevantLine = _requiredTech != null && _targetTech != null && (
            (selectedUnlock == _requiredTech.nodeUnlock) || (selectedUnlock == _targetTech.nodeUnlock));
        
            if (relevantLine)
                _isFaded = false;

        // Every segment is reactivated and reset to the required node's category colour, so the
        // highlight branches below start from that base.
        int len = _lineSegments.Count;
        for (int i = 0; i < len; i++)
        {
            var line = _lineSegments[i];
            if (line == null) continue;
            line.gameObject.SetActive(true);
            line.color = Unlock.GetCategoryColor(_requiredTech.outputRecipe.unlock.category);
        }


        bool depAvailable = _requiredTech.dependenciesAvailable();


    
        bool reqIsReveal = _requiredTech.recipe.recipe.VisibleForReveal();
        
        // req needs the required node to be in the tree with its recipe revealed; target only
        // needs to be in the tree.
        bool req = (_requiredTech != null && _requiredTech.currentState != TechTreeNode.TechState.NotInTechTree)
            && reqIsReveal;
        bool target = _targetTech != null && _targetTech.currentState != TechTreeNode.TechState.NotInTechTree;
        bool lineIsHighlighted = _targetTech != null && req && target && (selectedUnlock == _targetTech.nodeUnlock); // So we don't get parents losing highlights from sibling lines
        bool arrowHighlighted = depAvailable && req && target && (selectedUnlock == _requiredTech.nodeUnlock); // Only want our parent to see their arrows recolor, not all parents
        
        // Recomputes the arrow direction exactly as InitLineSegments does.
        var topHasNoDependencies = (_targetTech.dependsOn.Count <= 1);
        var arrowsUpAndDownIsUp = topHasNoDependencies ? _targetTech.transform.position.y - lineParent.position.y < 0 : 
                                    (_requiredTech.xfm.anchoredPosition.y > _targetTech.xfm.anchoredPosition.y ? true : false);

        // Applies only when the selection is the required node and its dependencies are available.
        // Each head then takes the node's category colour if that node is highlighted, and the
        // highlight colour if not.
        if (arrowHighlighted)
        {
            upArrowImg.color = arrowsUpAndDownIsUp ?
                                _requiredTech.isHighlighted() ? Unlock.GetCategoryColor(_requiredTech.nodeUnlock.category) :
                                ColorLib.COLOR_OPENLORE_HIGHLIGHTED
                                :
                                _targetTech.isHighlighted() ? Unlock.GetCategoryColor(_targetTech.nodeUnlock.category) :
                                    ColorLib.COLOR_OPENLORE_HIGHLIGHTED;
            downArrowImg.color = _requiredTech.isHighlighted() ? Unlock.GetCategoryColor(_requiredTech.nodeUnlock.category) :
                                ColorLib.COLOR_OPENLORE_HIGHLIGHTED;
        }
        
        if (lineIsHighlighted)
        {
            var r_len = _lineSegments.Count;
            for (int i = 0; i < r_len; i++)
            {
                var line = _lineSegments[i];
                if (line == null) continue;

                // The right half segment was placed at width * 0.25 - 0.5, so it takes the
                // target's category colour while the other segments take the highlight colour.
                bool lr = Mathf.Approximately(line.transform.localPosition.x, lineParent.rect.size.x * 0.25f - 0.5f);
                line.color = lr ? Unlock.GetCategoryColor(_targetTech.outputRecipe.unlock.category) : 
                        ColorLib.COLOR_OPENLORE_HIGHLIGHTED;
            }
            
        }

        bool nodesDiffer = _targetTech != _requiredTech; //If only one node, no up/down arrow
        bool blockedNotByTechTree = req && target && !_targetTech.isGrayedOut(true);
        bool researchedTargetWithTechTreeBlocker = req && target && _targetTech.isGrayedOut(true);
        bool notResearchedTargetWithTechTreeBlocker = req && target && _targetTech.currentState == TechTreeNode.TechState.NotResearchedWithTechTreeBlockers;

        // The up arrow needs a downward direction, two distinct nodes, a revealed required node in
        // the tree and a target with more than one dependency.
        upArrowCG.ToggleActiveState(!arrowsUpAndDownIsUp && nodesDiffer && req && !topHasNoDependencies);
        if (upArrowCG.isActiveAndEnabled) 
        {
            // Works out to the required node's category colour only when req and target hold and
            // the target is grayed out; every other case gives black.
            upArrowImg.color = (notResearchedTargetWithTechTreeBlocker || researchedTargetWithTechTreeBlocker) ? blockedNotByTechTree ? 
                Color.black : Unlock.GetCategoryColor(_requiredTech.outputRecipe.unlock.category) : Color.black;
        }

        // Unlike the up arrow, this does not exclude targets with at most one dependency.
        downArrowCG.ToggleActiveState(arrowsUpAndDownIsUp && nodesDiffer && req);
        if (downArrowCG.isActiveAndEnabled) 
        {
            // As for the up arrow, this is the target's category colour only when req and target
            // hold and the target is grayed out, and black otherwise.
            downArrowImg.color = (notResearchedTargetWithTechTreeBlocker || researchedTargetWithTechTreeBlocker) ? blockedNotByTechTree ? 
                Color.black : Unlock.GetCategoryColor(_targetTech.outputRecipe.unlock.category) : Color.black;
        }
    }
    #endregion
}
