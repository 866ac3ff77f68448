using BELRORASpace.Generating.Planner;
using BELRORASpace.Generating.Planner.Nodes;
using BELRORASpace.Graph;
using UnityEngine;

namespace BELRORASpace.Generating.Planning.PlannerNodes.Field.Special
{
    public class PR_PushInDirToAlign : PlannerRuleBase
    {
        [Tooltip( "If 'Collision With' left empty or -1 then colliding with every field in the current plan stage" )]
        [Port( EPortPinType.Input, 1 )] public PGGPlannerPort CollisionWith;

        [Port( EPortPinType.Input, EPortValueDisplay.Default )] public PGGVector3Port PushDirection;
        /// <summary>
        /// Kept out of the inspector, so the field to push is expected through this input port.
        /// </summary>
        [HideInInspector][Port( EPortPinType.Input )] public PGGPlannerPort ToPush;

        public override string GetDisplayName( float maxWidth = 120 )
        {
            return "Push In Dir";
        }


        public override string GetNodeTooltipDescription => "Experimental, may not always work! Should be used after some field generation, Pushing target field in some direction until aligned with one of selected fields.";

        public override EPlannerNodeType NodeType => EPlannerNodeType.Manipulation;
        /// <summary>
        /// Fixed editor footprint of 160 wide by 72 tall.
        /// </summary>
        public override Vector2 NodeSize => new Vector2( 160, 72 );
        public override bool IsFoldable => true;
        public override Color GetNodeColor()
        {
            // Vector4 converts implicitly to Color as red, green, blue and alpha, so alpha 1 keeps
            // the node fully opaque.
            return new Vector4( 0.05f, 0.56f, 0.45f, 1f );
        }

        public override void Execute( PlanGenerationPrint print, PlannerResult newResult )
        {
        }
    }
}
