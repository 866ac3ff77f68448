// Stand-in for the package's planner instruction: the command a reading node is assigned to and the node at its centre.
using BELRORASpace.Generating.Planning.PlannerNodes;

namespace BELRORASpace.Generating.Planner
{
    public class PlannerInstruction
    {
        public bool UnusedBehaviour;
        public PlannerRuleBase CenterNode;
    }
}
