/*
 * Serializable crafting recipe with its result, ingredient ids and amounts, timing, power use and
 * grouping. The arrays start empty rather than null.
 */
using System;
using UnityEngine;

[Serializable]
public class SchematicsRecipeData
{
    public int recipeId;
    public int resultId;
    public int[] resIds = new int[0];
    public int[] resAmounts = new int[0];
    public float craftTimeMult = 1f;
    public int numberToCraft = 1;
    public int plantType;
    public int planterPlantId;
    public float growthTime;
    public int powerConsumption;
    public SchematicsHeader header;
    public SchematicsSubHeader subHeader;
    /// <summary>
    /// These three fields are runtime-only and are not serialized.
    /// </summary>
    [NonSerialized] public Unlock unlock;
    [NonSerialized] public GameObject targetObject;
    [NonSerialized] public object extraData;

    public bool VisibleForReveal()
    {
        // False whenever no unlock is attached.
        return unlock != null && unlock.showInTechTree;
    }
}
