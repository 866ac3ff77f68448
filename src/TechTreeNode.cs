/*
 * UI node for one unlock in the research tree. TechTreeGrid calls Init once to bind the unlock,
 * container and depth and to set up the recipe slot, then fills dependsOn, and calls RefreshState
 * whenever progression or the selection changes. A click asks the network to research the unlock
 * when the node is researchable and the player holds enough of the cost resource, and it selects
 * the node in either case.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TechTreeNode : MonoBehaviour, IPointerClickHandler
{
	public enum TechState
	{
		NotInTechTree,
		NotResearched,
		NotResearchedWithTechTreeBlockers,
		Researched
	}

	[SerializeField] public RectTransform xfm;
	[SerializeField] public CanvasGroup myFade;
	[SerializeField] public Image background;
	[SerializeField] public RecipeSlotUI recipe;

	public Unlock nodeUnlock;
	public TechTreeCategoryContainer myContainer;
	public int depth;
	public List<TechTreeNode> dependsOn = new List<TechTreeNode>();
	public TechState currentState;
	public bool seen;
	public bool _highlighted;

	public SchematicsRecipeData outputRecipe => recipe.recipe;

	public void Init(Unlock unlock, TechTreeCategoryContainer container, int nodeDepth)
	{
		nodeUnlock = unlock;
		myContainer = container;
		depth = nodeDepth;
		name = unlock.unlockName;
		// Finds the schematics recipe whose result is the unlock's resource. With no resource or
		// no match, the slot keeps its existing recipe, and that recipe still gets this unlock
		// assigned below.
		SchematicsRecipeData output = unlock.resourceType == null ? null : GameData.instance.schematicsRecipes.Find(r => r.resultId == unlock.resourceType.UniqueId);
		if (output != null)
			recipe.recipe = output;
		recipe.recipe.unlock = unlock;
		recipe.resultName = unlock.unlockName;
	}

	public void RefreshState(TechTreeState state, Unlock selectedUnlock)
	{
		// Checks run in priority order: hidden wins over researched, and researched wins over
		// prerequisite status, so a researched node stays Researched whatever its prerequisites
		// show.
		if (!nodeUnlock.showInTechTree)
			currentState = TechState.NotInTechTree;
		else if (state.IsUnlocked(nodeUnlock))
			currentState = TechState.Researched;
		else if (state.ArePrerequisitesUnlocked(nodeUnlock))
			currentState = TechState.NotResearched;
		else
			currentState = TechState.NotResearchedWithTechTreeBlockers;

		// seen becomes true once the node is selected, and this method never sets it back to
		// false.
		_highlighted = selectedUnlock == nodeUnlock;
		if (_highlighted)
			seen = true;

		// myFade is off only for a researchable node that has never been selected. The background
		// uses the category color when researched, grey when researchable and black otherwise.
		myFade.ToggleActiveState(seen || currentState != TechState.NotResearched);
		background.color = currentState == TechState.Researched ? Unlock.GetCategoryColor(nodeUnlock.category)
			: currentState == TechState.NotResearched ? Color.grey : Color.black;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Research is requested only from NotResearched with enough of the cost resource in the
		// player's server inventory; the selection below happens either way.
		if (currentState == TechState.NotResearched && Player.instance.networkedPlayer.serverInventory.GetResourceAmount(nodeUnlock.resourceType.UniqueId) >= nodeUnlock.unlockCost)
			NetworkLibrary.NetworkAction(new UnlockTechAction { info = new UnlockTechInfo { unlockID = nodeUnlock.UniqueId, drawPower = true } });
		myContainer._myGrid.SelectUnlock(nodeUnlock);
	}

	public bool isHighlighted()
	{
		return _highlighted;
	}

	public bool isGrayedOut(bool includeBlockers)
	{
		// NotInTechTree is always grayed out; a blocked node is grayed out only when
		// includeBlockers is true.
		return currentState == TechState.NotInTechTree || (includeBlockers && currentState == TechState.NotResearchedWithTechTreeBlockers);
	}

	public bool dependenciesAvailable()
	{
		// True when every linked prerequisite node is Researched, and also when dependsOn is
		// empty.
		return dependsOn.TrueForAll(n => n.currentState == TechState.Researched);
	}
}
