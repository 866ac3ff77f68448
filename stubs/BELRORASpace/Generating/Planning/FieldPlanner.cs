// Stand-in for the package's FieldPlanner: one planned field, its grid dimensions, seed and latest result.
using BELRORASpace.Generating.Planner;
using UnityEngine;

namespace BELRORASpace.Generating.Planning
{
    public class FieldPlanner : ScriptableObject
    {
        public Vector3Int _FieldDimensions = Vector3Int.one;
        public int CurrentSeed;
        public PlannerResult d = new PlannerResult();
    }
}
