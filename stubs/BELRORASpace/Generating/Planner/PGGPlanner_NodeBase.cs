// Stand-in for the package's planner graph nodes: the node's look and kind, and the execution step.
using UnityEngine;

namespace BELRORASpace.Generating.Planner.Nodes
{
    public abstract class PGGPlanner_NodeBase : ScriptableObject
    {
        public enum EPlannerNodeType
        {
            Reading,
            Processing,
            Manipulation,
            Utilities
        }

        public virtual string GetDisplayName(float maxWidth = 120f) => GetType().Name;

        public virtual string GetNodeTooltipDescription => "";

        public virtual Color GetNodeColor() => new Color { r = 0.5f, g = 0.5f, b = 0.5f, a = 1f };

        public virtual Vector2 NodeSize => new Vector2(200f, 80f);

        public virtual bool IsFoldable => false;

        public virtual bool DrawInputConnector => true;

        public virtual bool DrawOutputConnector => true;

        public virtual EPlannerNodeType NodeType => EPlannerNodeType.Processing;
    }

    public abstract class PGGPlanner_ExecutionNode : PGGPlanner_NodeBase
    {
        public virtual void Execute(PlanGenerationPrint print, PlannerResult newResult)
        {
        }
    }
}
