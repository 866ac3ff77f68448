/*
 * A category tab for the tech tree, built on MouseInteraction. InitButton stores the grid and the
 * category, writes the upper-case category name into every label, and registers hover, exit and
 * click callbacks. A click asks the grid to show this category unless the button is grayed out.
 * SetHoverState works out which of the grayed, unselected and hover groups are visible, and Update
 * reapplies it every frame from the stored hovered flag. The badge shows when any node in the
 * category has an inactive fade group.
 */
using TMPro;
using UnityEngine;

public class TechTreeCategoryButton : MouseInteraction
{
    [Tooltip("Will be visible when the category is inactive and the player can't select it")]
    [SerializeField] public CanvasGroup grayedOutCanvasGroup;
    [Tooltip("Will be visible as the default state of the button if it's NOT inactive and not hovered")]
    [SerializeField] public CanvasGroup unselectedCanvasGroup;
    [Tooltip("Will be visible when the player is hovering their mouse over the button")]
    [SerializeField] public CanvasGroup hoverCanvasGroup;
    [Tooltip("Will be visible when the button is selected - when the associated category is shown in the tech tree")]
    [SerializeField] public CanvasGroup selectedCategoryCanvasGroup;
    [Tooltip("Will be visible when any of the nodes inside the category has a NEW indicator")]
    [SerializeField] public CanvasGroup newNotificationBadge;
    
    [Space(10)]
    [Tooltip("Will all be populated with the name of the associated category")]
    [SerializeField] public TextMeshProUGUI[] categoryNames;
    
    public bool grayedOut = false;
    public Unlock.TechCategory _myCategory;
    public Unlock.TechCategory myCategory { get { return _myCategory; } }
    public TechTreeGrid myGrid;

    public bool hovered = false;

    #region PUBLIC INTERFACE
    public void InitButton(TechTreeGrid gridUI, Unlock.TechCategory category, bool grayOut)
    {
        myGrid = gridUI;
        _myCategory = category;
        grayedOut = grayOut;
        
        foreach (var name in categoryNames)
            name.text = Unlock.GetCategoryName(category).ToUpper();
        
        Init(() => //When mouse hovers over
        {
            SetHoverState(true);
        },
        () => //When mouse leaves hover state
        {
            SetHoverState(false);
            SetHoverState(hovered);
        },
        () => //When mouse clicks
        {
            if (!grayedOut)
                myGrid.ShowCategory(_myCategory);
        });
    }

    public void Update()
    {
        // Reapplying every frame keeps the visuals in step with changes to grayedOut made between
        // hover events.
        SetHoverState(hovered);
    }

    public bool selectedCategory
    {
        // Selection is read from whether the selected visual is active in the hierarchy; it is not
        // stored separately.
        get { return selectedCategoryCanvasGroup.isActiveAndEnabled; }
    }

    public void SetHoverState(bool hover)
    {
        hovered = hover;

        // A grayed-out button shows only the grayed group. Otherwise the hover and unselected
        // groups are opposites.
        grayedOutCanvasGroup.ToggleActiveState(grayedOut);
        unselectedCanvasGroup.ToggleActiveState(!grayedOut && !hovered);
        hoverCanvasGroup.ToggleActiveState(hovered);

        if (grayedOut)
        {
            hoverCanvasGroup.ToggleActiveState(false);
            unselectedCanvasGroup.ToggleActiveState(false);
        }
    }

    public void UpdateNotificationState()
    {
        newNotificationBadge.ToggleActiveState(DoesHaveAnyNotifications());
    }

    public bool DoesHaveAnyNotifications()
    {
        // A node whose fade canvas group is inactive counts as a notification. An empty category
        // returns false.
        var allNodes = myGrid.allNodesInCategory(myCategory);
        for (int i = 0; i < allNodes.Count; i++)
        {
            var fadeCG = allNodes[i].myFade;
            if (!fadeCG.isActiveAndEnabled)
                return true;
        }

        return false;
    }
    #endregion
}
