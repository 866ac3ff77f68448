/*
 * Planner node drawn at a fixed size, not foldable, with one hidden-value Direction output port
 * and no input or output connectors, acting as a reading node. When reading starts, it resets
 * _varDir to -1. If an instruction is assigned, it then sets that instruction's UnusedBehaviour
 * from NodeInstructionDrag and asks the center node to handle the request, logging a message when
 * there is none.
 */
using BELRORASpace.Generating.Planning.PlannerNodes;
using UnityEngine;
using BELRORASpace.Graph;
using System.Runtime.CompilerServices;
using BELRORASpace.Generating.Planning.GeneratingLogics;
using BELRORASpace.Generating.Planner.Nodes;

namespace BELRORASpace.Generating.Planning.ModNodes.Transforming
{
    public class MR_GetCommandDirection : PlannerRuleBase
    {
        [Port(EPortPinType.Output, EPortValueDisplay.HideValue)]
        public PGGVector3Port Direction;

        public override string GetDisplayName(float maxWidth = 120) { return "Get command direction"; }

        public override string GetNodeTooltipDescription { get { return ""; } }
        public override Color GetNodeColor()
        {
            return new Color(4f / 255f, 130f / 255f, 165f / 255f, 1f);
        }
        public override bool IsFoldable { get { return false; } }
        public override Vector2 NodeSize { get { return new Vector2(180, 206); } }
        public override bool DrawInputConnector { get { return false; } }
        public override bool DrawOutputConnector { get { return false; } }
        public override PGGPlanner_NodeBase.EPlannerNodeType NodeType { get { return PGGPlanner_NodeBase.EPlannerNodeType.Reading; } }

        public override void OnStartReadingNode()
        {
            // Reset on every start, even when no instruction is assigned.
            _varDir = -1;
            if (AssignedInstruction != null)
            {
                var thisNode = GetCenterNode();
                AssignedInstruction.UnusedBehaviour = NodeInstructionDrag;
                // The UnusedBehaviour assignment happens before this check, so it applies whether
                // or not a center node exists.
                if(thisNode != null)
                    thisNode.OnRequest();
                else
                    UnityEngine.Debug.Log("No center node!");
            }
        }
    }
}
