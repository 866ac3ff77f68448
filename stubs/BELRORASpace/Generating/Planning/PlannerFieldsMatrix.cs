// Stand-in for the package's planner fields matrix: the planned fields a modification works on.
using System.Collections.Generic;

namespace BELRORASpace.Generating.Planning
{
    public class PlannerFieldsMatrix
    {
        public List<FieldPlanner> Fields = new List<FieldPlanner>();

        public bool IsEmpty() => Fields.Count == 0;

        public List<FieldPlanner> GetAllFields() => new List<FieldPlanner>(Fields);
    }
}
