// Stand-in for the package's FieldVariable: a named value; given a port, it keeps the port's own value.
using System;
using BELRORASpace.Graph;

namespace BELRORASpace.Generating
{
    [Serializable]
    public class FieldVariable
    {
        public string Name;
        public object Value;

        public FieldVariable(string name)
        {
            Name = name;
        }

        public void SetValue(object value)
        {
            Value = value is NodePortBase port ? port.IGetValue(0) : value;
        }
    }
}
