/// <summary>
/// Crafting method kinds, numbered 0 to 5, including Uncraftable.
/// </summary>
public enum CraftingMethod : int
{
    Assembler = 0,
    Uncraftable = 1,
    Smelter = 2,
    Thresher = 3,
    BlastSmelter = 4,
    Planter = 5
}
