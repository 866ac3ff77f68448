public static class RewiredConsts
{
    public static class Action
    {
        public const string Sprint = "Sprint";
        public const string SprintModifier = "SprintModifier";
    }
}
