/*
 * Builds and drives the research tree menu. Start runs Build, which for each tech category creates
 * a container, lays out nodes by prerequisite depth and row, and adds a category button. It fills
 * categories, containers, mappingList and categoryButtons in the same pass, so one index refers to
 * the same category in all four lists. After every node exists, Build links each node to its
 * prerequisite nodes and has the containers draw dependency lines. RefreshStates then pushes
 * progression state into the nodes, containers and buttons, and it runs again when the menu opens
 * or an unlock is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TechTreeGrid : UIMenu
{
	[SerializeField] public RectTransform rootContainer;
	[SerializeField] public RectTransform buttonsParent;
	[SerializeField] public TechTreeCategoryContainer containerPrefab;
	[SerializeField] public TechTreeNode nodePrefab;
	[SerializeField] public TechTreeCategoryButton categoryButtonPrefab;

	public const float NODE_SPACING = 34f;
	public const float ROW_HEIGHT = 128f;

	public List<Unlock.TechCategory> categories = new List<Unlock.TechCategory>();
	public List<List<int>> mappingList = new List<List<int>>();
	public List<TechTreeCategoryContainer> containers = new List<TechTreeCategoryContainer>();
	public List<TechTreeCategoryButton> categoryButtons = new List<TechTreeCategoryButton>();
	public TechTreeNode[] allNodes = new TechTreeNode[0];
	public Unlock selectedUnlock;
	public Unlock.TechCategory shownCategory;

	/// <summary>
	/// base.Start hides the menu first. Build must come before ShowCategory, because ShowCategory
	/// reads the containers and buttons that Build creates.
	/// </summary>
	public override void Start()
	{
		base.Start();
		Build();
		ShowCategory(shownCategory);
	}

	/// <summary>
	/// Appends to the lists without clearing them, so each call adds another full set of
	/// containers, nodes and buttons.
	/// </summary>
	public void Build()
	{
		List<Unlock> unlocks = GameData.instance.unlocks.AllContainedSOs.FindAll(u => u.showInTechTree);
		List<TechTreeNode> nodes = new List<TechTreeNode>();
		// Goes through every enum value, so a category with no unlocks still gets an empty
		// container and a button flagged as empty.
		foreach (Unlock.TechCategory category in Enum.GetValues(typeof(Unlock.TechCategory)))
		{
			List<Unlock> inCategory = unlocks.FindAll(u => u.category == category);
			TechTreeCategoryContainer container = Instantiate(containerPrefab, rootContainer);
			container._index = containers.Count;
			container.Init(category, this);
			categories.Add(category);
			containers.Add(container);
			// mappingList[i] holds the UniqueIds of category i's unlocks, matched by index to
			// containers[i]; InitDependencyLines reads it by that index.
			mappingList.Add(inCategory.ConvertAll(u => u.UniqueId));

			// Counts the nodes already placed at each depth, which gives the next free row in that
			// column.
			Dictionary<int, int> rowsAtDepth = new Dictionary<int, int>();
			foreach (Unlock unlock in inCategory)
			{
				TechTreeNode node = Instantiate(nodePrefab, container.nodesXfm);
				node.Init(unlock, container, GetDepth(unlock, inCategory, 0));
				rowsAtDepth.TryGetValue(node.depth, out int row);
				rowsAtDepth[node.depth] = row + 1;
				// The column is depth-1 times (node width + spacing), and rows step down by
				// ROW_HEIGHT. With 100-wide nodes, the third node at depth 2 sits at (134, -256).
				node.xfm.anchoredPosition = new Vector2((node.depth - 1) * (node.xfm.rect.width + NODE_SPACING), -row * ROW_HEIGHT);
				nodes.Add(node);
			}

			TechTreeCategoryButton button = Instantiate(categoryButtonPrefab, buttonsParent);
			button.InitButton(this, category, inCategory.Count == 0);
			categoryButtons.Add(button);
		}

		// Links are resolved only after every category's nodes exist; nodes spans all categories,
		// so a prerequisite in another category is still linked here, although GetDepth ignores
		// it.
		allNodes = nodes.ToArray();
		foreach (TechTreeNode node in allNodes)
			node.dependsOn = nodes.FindAll(n => node.nodeUnlock.prerequisiteIDs.Contains(n.nodeUnlock.UniqueId));
		// containers and mappingList were filled in the same pass, so index i pairs each container
		// with its own unlock IDs.
		for (int i = 0; i < containers.Count; i++)
			containers[i].InitDependencyLines(allNodes, mappingList[i]);
		RefreshStates();
	}

	/// <summary>
	/// Refreshes node states first, then sends a quest status action that reports the research menu
	/// as opened.
	/// </summary>
	public override void OnOpen()
	{
		base.OnOpen();
		RefreshStates();
		NetworkLibrary.NetworkAction(new QuestStatusAction { info = new EmptyNetworkInfo(), questCompleted = QuestStatusAction.ClientAuthQuests.OpenMenu, extraData = (int)QuestStatusAction.QuestMenus.Research });
	}

	/// <summary>
	/// Depth is 1 plus the deepest prerequisite inside inCategory, and prerequisites outside it are
	/// ignored. If A needs B and B needs C, then C is 1, B is 2 and A is 3. guard grows on each
	/// recursive call and returns 1 once it exceeds inCategory.Count, so a prerequisite cycle stops
	/// instead of recursing forever.
	/// </summary>
	public int GetDepth(Unlock unlock, List<Unlock> inCategory, int guard)
	{
		int depth = 1;
		if (guard > inCategory.Count)
			return depth;
		foreach (Unlock other in inCategory)
		{
			if (unlock.prerequisiteIDs.Contains(other.UniqueId))
				depth = Mathf.Max(depth, GetDepth(other, inCategory, guard + 1) + 1);
		}
		return depth;
	}

	/// <summary>
	/// Focuses only the container whose category matches, relying on categories and containers
	/// sharing indices, and marks the matching button as selected.
	/// </summary>
	public void ShowCategory(Unlock.TechCategory category)
	{
		shownCategory = category;
		for (int i = 0; i < containers.Count; i++)
			containers[i].SetFocused(categories[i] == category);
		foreach (TechTreeCategoryButton button in categoryButtons)
			button.selectedCategoryCanvasGroup.ToggleActiveState(button.myCategory == category);
	}

	/// <summary>
	/// Filters allNodes by each unlock's category into a new list, which is empty before Build has
	/// run.
	/// </summary>
	public List<TechTreeNode> allNodesInCategory(Unlock.TechCategory category)
	{
		return Array.FindAll(allNodes, n => n.nodeUnlock.category == category).ToList();
	}

	public void SelectUnlock(Unlock unlock)
	{
		selectedUnlock = unlock;
		RefreshStates();
	}

	/// <summary>
	/// With no ProgressionManager, a new empty TechTreeState is used, so no node counts as
	/// researched. Nodes refresh first, then the containers and the category buttons.
	/// </summary>
	public void RefreshStates()
	{
		TechTreeState state = ProgressionManager.Instance != null ? ProgressionManager.Instance.Data.TechTree : new TechTreeState();
		foreach (TechTreeNode node in allNodes)
			node.RefreshState(state, selectedUnlock);
		foreach (TechTreeCategoryContainer container in containers)
			container.RefreshState(selectedUnlock);
		foreach (TechTreeCategoryButton button in categoryButtons)
			button.UpdateNotificationState();
	}
}
