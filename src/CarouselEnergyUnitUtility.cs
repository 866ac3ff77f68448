/// <summary>
/// Scales an energy amount in place to the largest fitting unit and names that unit, treating the
/// input as kW. For example, 2500 becomes 2.5 with MW, and 3000000 becomes 3 with GW.
/// </summary>
public static class CarouselEnergyUnitUtility
{
    public static void GetTranslatedEnergyUnits(ref float energyAmount, out string unitType)
    {
        if (energyAmount >= 1000000f)
        {
            energyAmount /= 1000000f;
            unitType = "GW";
        }
        else if (energyAmount >= 1000f)
        {
            energyAmount /= 1000f;
            unitType = "MW";
        }
        else
        {
            unitType = "kW";
        }
    }
}
