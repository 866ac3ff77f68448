// Stand-in for the package's PlannerRuleBase: a planner node with its owner, instruction and input connection.
using System.Reflection;
using BELRORASpace.Generating.Planner;
using BELRORASpace.Generating.Planner.Nodes;
using BELRORASpace.Graph;
using UnityEngine;

namespace BELRORASpace.Generating.Planning.PlannerNodes
{
    public abstract class PlannerRuleBase : PGGPlanner_ExecutionNode
    {
        NodePortBase inputConnection;
        bool inputSearched;

        public ScriptableObject GeneratorParent;
        public PlannerInstruction AssignedInstruction;
        public bool NodeInstructionDrag;
        public int _varDir = -1;

        public NodePortBase InputByConnection
        {
            get
            {
                if (!inputSearched)
                {
                    inputSearched = true;
                    foreach (FieldInfo member in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        PortAttribute port = member.GetCustomAttribute<PortAttribute>();
                        if (port != null && port.PinType == EPortPinType.Input && member.GetValue(this) is NodePortBase input && input.Connection != null)
                        {
                            inputConnection = input.Connection;
                            break;
                        }
                    }
                }
                return inputConnection;
            }
        }

        public virtual void PreGeneratePrepare()
        {
        }

        public virtual void OnStartReadingNode()
        {
        }

        public virtual void OnCustomReadNode()
        {
        }

        public void OnRequest() => OnCustomReadNode();

        public PlannerRuleBase GetCenterNode() => AssignedInstruction?.CenterNode;

        public void null_FirstDefuaultSetup()
        {
            inputSearched = false;
            inputConnection = null;
        }
    }
}
