/*
 * Moves every field of the parent field modification by one shared offset derived from their
 * combined bounds, so their relative layout stays the same. Execute reads all fields from the
 * matrix, measures the combined bounds size and adds the offset to each local position.
 */
using BELRORASpace.Generating.Planner;
using BELRORASpace.Generating.Planner.Nodes;
using BELRORASpace.Graph;
using UnityEngine;
using static BELRORASpace.Generating.Planner.Nodes.PGGPlanner_NodeBase;

namespace BELRORASpace.Generating.Planning.PlannerNodes.Field.Transforming
{
    public class PR_CenterFieldOrigin : PlannerRuleBase
    {
        [Port(EPortPinType.Input)]
        [Tooltip("Using self if no input")]
        public PGGPlannerPort Planner;

        public override string GetDisplayName(float maxWidth = 120) { return "[Field] Center Origin"; }

        public override string GetNodeTooltipDescription {  get { return "Shifting positions of all fields to center it using generator cell size."; } }

        public override Color GetNodeColor()
        {
            return new Color(0.75f, 0.2f, 0.55f);
        }

        public override Vector2 NodeSize
        {
            get { return new Vector2(200, 100); }
        }

        public override bool IsFoldable { get { return true; } }
        public override EPlannerNodeType NodeType { get { return EPlannerNodeType.Processing; } }

        public override void Execute(PlanGenerationPrint print, PlannerResult newResult)
        {
            FieldModification mod = GeneratorParent as FieldModification;

            var all = mod.FieldsMatrix.GetAllFields();
            Vector3 bounds = mod.CombineBoundsSize(all);
            // The offset is half of one minus the size; a size of (4,1,6) gives a shift of
            // (-1.5,0,-2.5), and a size of 1 on an axis leaves that axis unmoved.
            Vector3 shift = (Vector3.one - bounds) / 2f;

            // The same shift is added to each field, so spacing between fields does not change.
            all.Do( f => f.d.localPos.value += shift ); // Shifting all fields to center it
        }

    }
}
