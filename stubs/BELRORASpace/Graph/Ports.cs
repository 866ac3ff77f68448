// Stand-in for the package's node graph ports: each holds a value and can read through the port connected to it.
using System;
using UnityEngine;

namespace BELRORASpace.Graph
{
    [Serializable]
    public abstract class NodePortBase
    {
        public NodePortBase Connection;

        public object IGetValue(int followConnections)
        {
            return followConnections > 0 && Connection != null ? Connection.IGetValue(followConnections - 1) : GetOwnValue();
        }

        protected abstract object GetOwnValue();
    }

    [Serializable]
    public class PGGUniversalPort : NodePortBase
    {
        public object Value;

        protected override object GetOwnValue() => Value;
    }

    [Serializable]
    public class PGGVector3Port : NodePortBase
    {
        public Vector3 Value;

        protected override object GetOwnValue() => Value;
    }

    [Serializable]
    public class PGGPlannerPort : NodePortBase
    {
        public int Value = -1;

        protected override object GetOwnValue() => Value;
    }
}
