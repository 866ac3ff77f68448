/*
 * Sets a named local variable on the parent field modification before generation runs. In
 * PreGeneratePrepare it looks up or creates the variable under the name VName, keeps a reference
 * to it in OverrideVariable and writes one value into it. That value comes from the connected
 * input node when there is one, and from the Input port's own value otherwise.
 */
using BELRORASpace.Generating.Planner.Nodes;
using BELRORASpace.Graph;
using System;
using UnityEngine;
using static BELRORASpace.Generating.Planner.Nodes.PGGPlanner_NodeBase;

namespace BELRORASpace.Generating.Planning.PlannerNodes.Field
{
    public class PR_SetLocalVariable : PlannerRuleBase
    {
        [HideInInspector][Port(EPortPinType.Input, true, 1)] public PGGUniversalPort Input;
        [HideInInspector] public string VName = "Element Value";

        [HideInInspector][Port(EPortPinType.Output, true, 0)] public PGGUniversalPort Value;

        /// <summary>
        /// Not serialized, so it is filled only by PreGeneratePrepare; it is not assigned when
        /// preparation returns early on an empty field matrix.
        /// </summary>
        [NonSerialized] public FieldVariable OverrideVariable = null;

        public override string GetDisplayName(float maxWidth = 120) { return "[Field] Set Local Variable " + VName; }
        public override Color GetNodeColor()
        {
            return new Color(0.75f, 0.2f, 0.55f);
        }

        public override Vector2 NodeSize
        {
            get { return new Vector2(280, 66); }
        }

        public override bool DrawInputConnector { get { return true; } }
        public override bool DrawOutputConnector { get { return true; } }

        public override EPlannerNodeType NodeType { get { return EPlannerNodeType.Processing; } }

        public override void PreGeneratePrepare()
        {
            FieldModification myModificator = GeneratorParent as FieldModification;

            // With quitProceedingOnEmpty enabled, an empty field matrix stops before the variable
            // is created or written.
            if ( myModificator.quitProceedingOnEmpty )
            {
                if ( myModificator.FieldsMatrix.IsEmpty() ) return;
            }

            FieldVariable var = myModificator.GetOrCreateNewLocalVariable( VName );
            OverrideVariable = var;

            // A connected node takes precedence over the value held by the Input port itself, and
            // is read through IGetValue with argument 1.
            if ( InputByConnection == null )
            {
                var.SetValue( Input );
            }
            else
            {
                var.SetValue( InputByConnection.IGetValue(1) );
            }

            null_FirstDefuaultSetup();
        }

        public override void OnCustomReadNode()
        {

        }

        public override void OnStartReadingNode()
        {
        }
    }
}
