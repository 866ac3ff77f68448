using System.Collections.Generic;

public partial class TabFilterUI
{
    public Dictionary<SchematicsHeader, Dictionary<SchematicsSubHeader, List<SchematicsRecipeData>>> CurrentRecipeSet;

    public bool IsValid()
    {
        return numFilters > 0;
    }

    /// <summary>
    /// Wraps to the left: index 0 with 4 filters gives (0-1+4)%4 = 3. Needs numFilters &gt; 0, as
    /// IsValid checks, or the modulo throws.
    /// </summary>
    public int submenuSelectLeft()
    {
        return (_selectedIndex - 1 + numFilters) % numFilters;
    }

    public int submenuSelectRight()
    {
        return (_selectedIndex + 1) % numFilters;
    }
}
