// Stand-in for the package's planner results: a planned field's cells and local position, and the print of a generation run.
using System;
using BELRORASpace.Generating.Checker;
using UnityEngine;

namespace BELRORASpace.Generating.Planner
{
    public class PlannerResult
    {
        public CheckerField3D Checker = new CheckerField3D();
        public PlannerValue<Vector3> localPos = new PlannerValue<Vector3>();
    }

    [Serializable]
    public class PlannerValue<T>
    {
        public T value;
    }

    public class PlanGenerationPrint
    {
    }
}
