/// <summary>
/// Input action names, grouped under Action so callers write RewiredConsts.Action.Sprint and the
/// like. Each string must match an action name in the input configuration exactly, including case.
/// </summary>
public static class RewiredConsts
{
    public static class Action
    {
        public const string Sprint = "Sprint";
        public const string SprintModifier = "SprintModifier";
        public const string PauseMenu = "PauseMenu";
        public const string Inventory = "Inventory";
        public const string TechTree = "TechTree";
        public const string MoleMenu = "MoleMenu";
        public const string MoleSizeMenu = "MoleSizeMenu";
        public const string Select = "Select";
        public const string Use = "Use";
        public const string ToolbarSlot = "ToolbarSlot";
        public const string ScrollNexusUIUp = "ScrollNexusUIUp";
        public const string ScrollNexusUIDown = "ScrollNexusUIDown";
        public const string ScrollNexusUIVertical = "ScrollNexusUIVertical";
    }
}
