/*
 * Fills a tech recommendation widget from an Unlock, showing its sprite, name and category label,
 * with the sprite and the category text tinted in the category's colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RecommendedTech : MonoBehaviour
{
    [SerializeField] public Image unlockSprite;
    [SerializeField] public TextMeshProUGUI unlockName;
    [SerializeField] public TextMeshProUGUI unlockCategory;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Set(Unlock u)
    {
        // A null unlock leaves whatever was shown before untouched.
        if (u == null) return;
        unlockSprite.sprite = u.unlockSprite;
        unlockName.text = u.unlockName;
        unlockCategory.text = Unlock.GetCategoryName(u.category);

        unlockSprite.color = Unlock.GetCategoryColor(u.category);
        unlockCategory.color = Unlock.GetCategoryColor(u.category);
    }
}
