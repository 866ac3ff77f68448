/// <summary>
/// Looks up research core IDs on every read: Cost is the first resource that is a core definition,
/// else a name match, and BuildableId the registered core builder; both fall back to nullInfo's ID.
/// </summary>
public static class ResearchCoreConfig
{
    public static int Cost
    {
        get
        {
            if (GameData.instance != null)
            {
                ResourceInfo core = GameData.instance.resources.AllContainedSOs.Find(res => res is ResearchCoreDefinition);
                if (core != null)
                    return core.UniqueId;
            }
            // Used when game data is missing or holds no core definition.
            ResourceInfo byName = ResourceInfo.GetResourceInfoFromAnyMatcher("Research_Core");
            return byName != null ? byName.UniqueId : ResourceInfo.nullInfo.UniqueId;
        }
    }

    public static int BuildableId
    {
        get
        {
            if (MachineManager.Instance != null)
            {
                BuilderInfo builder = MachineManager.Instance.registeredDefinitions.Find(def => def.builderType == BuilderInfo.BuilderType.ResearchCoreBuilder);
                if (builder != null)
                    return builder.UniqueId;
            }
            return ResourceInfo.nullInfo.UniqueId;
        }
    }
}
