/*
 * Shape generator that ignores the planner and returns a field built from a single point at the
 * origin.
 */
using BELRORASpace.Generating.Checker;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BELRORASpace.Generating.Planning.GeneratingLogics
{
    public class SG_NoShape : ShapeGeneratorBase
    {
        public override string TitleName() { return "No shape"; }

        public override CheckerField3D GetChecker(FieldPlanner planner)
        {
            return new CheckerField3D(Vector3.zero);
        }
    }
}
