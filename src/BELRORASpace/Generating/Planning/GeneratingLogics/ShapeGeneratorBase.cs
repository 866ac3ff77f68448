/*
 * Abstract base for shape generators stored as ScriptableObject assets; each subclass returns a
 * CheckerField3D for a FieldPlanner and may override its title and tooltip.
 */
using BELRORASpace.Generating.Checker;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BELRORASpace.Generating.Planning.GeneratingLogics
{
    public abstract class ShapeGeneratorBase : ScriptableObject
    {
        public abstract CheckerField3D GetChecker(FieldPlanner planner);

        public virtual string TitleName() { return "TitleName"; }

        public virtual string Tooltip() { return ""; }

        public void RefreshPreview(CheckerField3D checker)
        {
        }
    }
}
