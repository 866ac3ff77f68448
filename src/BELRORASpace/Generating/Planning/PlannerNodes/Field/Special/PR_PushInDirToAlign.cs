/*
 * Shifts one planner field in fixed steps along a direction until its next step would make one of
 * its cells coincide with a cell of another chosen field, leaving it at the last position before
 * that contact. Execute picks both sides by index from the shared fields matrix and tries up to
 * 1000 steps; without contact the field returns to its start.
 */
using BELRORASpace.Generating.Planner;
using BELRORASpace.Generating.Planner.Nodes;
using BELRORASpace.Graph;
using System.Linq;
using UnityEngine;

namespace BELRORASpace.Generating.Planning.PlannerNodes.Field.Special
{
    public class PR_PushInDirToAlign : PlannerRuleBase
    {
        [Tooltip( "If 'Collision With' left empty or -1 then colliding with every field in the current plan stage" )]
        [Port( EPortPinType.Input, 1 )] public PGGPlannerPort CollisionWith;

        [Port( EPortPinType.Input, EPortValueDisplay.Default )] public PGGVector3Port PushDirection;
        [HideInInspector][Port( EPortPinType.Input )] public PGGPlannerPort ToPush;

        public override string GetDisplayName( float maxWidth = 120 )
        {
            return "Push In Dir";
        }


        public override string GetNodeTooltipDescription => "Experimental, may not always work! Should be used after some field generation, Pushing target field in some direction until aligned with one of selected fields.";

        public override EPlannerNodeType NodeType => EPlannerNodeType.Manipulation;
        public override Vector2 NodeSize => new Vector2( 160, 72 );
        public override bool IsFoldable => true;
        public override Color GetNodeColor()
        {
            return new Vector4( 0.05f, 0.56f, 0.45f, 1f );
        }

        public override void Execute( PlanGenerationPrint print, PlannerResult newResult )
        {
            FieldModification mod = GeneratorParent as FieldModification;
            var all = mod.FieldsMatrix.GetAllFields();

            int pushIndex = (int)ToPush.IGetValue( 1 );
            // An out-of-range index, such as -1, moves the field in this node's result instead.
            PlannerResult pushed = pushIndex >= 0 && pushIndex < all.Count ? all[pushIndex].d : newResult;
            int withIndex = (int)CollisionWith.IGetValue( 1 );
            // A negative or out-of-range index compares against every other field; an index naming
            // the pushed field itself leaves the list empty.
            var with = all.FindAll( f => f.d != pushed && ( withIndex < 0 || withIndex >= all.Count || f == all[withIndex] ) );
            Vector3 step = (Vector3)PushDirection.IGetValue( 1 );
            if ( step == Vector3.zero || with.Count == 0 ) return;

            Vector3 startPos = pushed.localPos.value;
            // With a step of (0,0,1) this looks at most 1000 units ahead.
            for ( int i = 0; i < 1000; i++ )
            {
                Vector3 next = pushed.localPos.value + step;
                // Checker cells are offsets, so each side adds its field's position before the
                // comparison.
                if ( with.Any( f => pushed.Checker.Any( c => f.d.Checker.Any( o => (Vector3)c + next == (Vector3)o + f.d.localPos.value ) ) ) ) return;
                pushed.localPos.value = next;
            }

            // No contact was found, so the push is undone.
            pushed.localPos.value = startPos;
        }
    }
}
