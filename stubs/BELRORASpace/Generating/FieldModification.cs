// Stand-in for the package's FieldModification: the fields a modification plans on and its local variables.
using System.Collections.Generic;
using BELRORASpace.Generating.Planning;
using UnityEngine;

namespace BELRORASpace.Generating
{
    public class FieldModification : ScriptableObject
    {
        public bool quitProceedingOnEmpty;
        public PlannerFieldsMatrix FieldsMatrix = new PlannerFieldsMatrix();
        public List<FieldVariable> LocalVariables = new List<FieldVariable>();

        public FieldVariable GetOrCreateNewLocalVariable(string name)
        {
            FieldVariable variable = LocalVariables.Find(v => v.Name == name);
            if (variable == null)
            {
                variable = new FieldVariable(name);
                LocalVariables.Add(variable);
            }
            return variable;
        }

        public Vector3 CombineBoundsSize(List<FieldPlanner> fields)
        {
            bool any = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            foreach (FieldPlanner field in fields)
            {
                foreach (Vector3Int cell in field.d.Checker)
                {
                    Vector3 p = (Vector3)cell + field.d.localPos.value;
                    min = any ? new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z)) : p;
                    max = any ? new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z)) : p;
                    any = true;
                }
            }
            return any ? max - min + Vector3.one : Vector3.zero;
        }
    }
}
