/*
 * Declares a utilities-category planner execution node that only defines how it appears in the
 * editor: its display name, tooltip text, color, fixed size and both connectors.
 */
using BELRORASpace.Generating.Planner.Nodes;
using UnityEngine;


namespace BELRORASpace.Generating.Planning.PlannerNodes.Utilities
{
    public class PR_Rewire : PGGPlanner_ExecutionNode
    {
        /// <summary>
        /// The maxWidth argument is ignored, so the same label is returned at any width.
        /// </summary>
        public override string GetDisplayName(float maxWidth = 120f) { return "Rewire Data Flags"; }
        public override string GetNodeTooltipDescription { get { return "Changes given flag names to another names, can be used to adjust inner reactions between executed planner nodes."; } }

        public override Color GetNodeColor() { return new Color(0.3f, 0.3f, 0.6f, 1f); }

        public override Vector2 NodeSize { get { return new Vector2(170f, 30f); } }

        /// <summary>
        /// With both the input and output connectors drawn, the node can sit between other nodes in
        /// a chain.
        /// </summary>
        public override bool DrawInputConnector { get { return true; } }

        public override bool DrawOutputConnector { get { return true; } }

        public override EPlannerNodeType NodeType { get { return EPlannerNodeType.Utilities; } }

    }
}
