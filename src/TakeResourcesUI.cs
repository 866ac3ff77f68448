/*
 * Sets the alpha of a mask over the take-resources panel every frame, after other updates. The
 * mask can only show while the inventory is over its weight limit, the main menu is open and the
 * hovered interaction is a take-from-pile action. In that case it hides while the tooltip's last X
 * lies inside the hovered item's run of filled slots, and it shows otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TakeResourcesUI : MonoBehaviour
{
    [SerializeField] public CanvasGroup mask;
    [SerializeField] public List<InventoryResourceSlotUI> resourceSlots;
    [SerializeField] public GameObject moreText;

    public void LateUpdate()
    {
        if (InventoryUI.overWeightLimit && InventoryUI.instance.mainMenuActive)
        {
            if (ItemTooltipUI.currentMouseInteraction == null)
            {
                mask.alpha = 0;
                return;
            }

            if (ItemTooltipUI.currentMouseInteraction.actionType != ItemTooltipUI.MouseActionType.TakeFromPile)
            {
                mask.alpha = 0;
                return;
            }

            if (!ItemTooltipUI.currentTooltipActive)
            {
                // With no active tooltip, the mask is shown fully.
                mask.alpha = 1;
                return;
            }

            var itemSelected = ItemTooltipUI.currentMouseInteraction.item.gameObject;

            // Only filled slots are considered. x counts those holding the hovered item, and
            // firstIndex counts how many of them, from the first, share the first match's order.
            var allResourceSlots = resourceSlots.Where(s => s.filled);
            var firstPile = allResourceSlots.FirstOrDefault(s => s.itemObj == itemSelected);

            var firstIndex = 0;

            var allPiles = allResourceSlots.Where(s => s.itemObj == itemSelected);
            var x = allPiles.Count();
            foreach (var pile in allPiles)
            {
                var order = pile.order;
                if (firstPile.order != order)
                    break;

                firstIndex++;
            }

            var percentX = ItemTooltipUI.currentMouseInteraction._toolTipLastX - firstIndex;
            // Example: 3 matching piles where the first two share an order give firstIndex 2. A
            // _toolTipLastX of 4 gives percentX 2, which lies strictly between 0 and 3, so the
            // mask hides.
            var withinGrid = percentX < x && percentX > 0;

            mask.alpha = withinGrid ? 0 : 1;
        }
        else
        {
            mask.alpha = 0;
        }
    }
}
