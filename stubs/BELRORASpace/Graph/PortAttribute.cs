// Stand-in for the package's node graph port attribute and its pin and value-display kinds.
using System;

namespace BELRORASpace.Graph
{
    public enum EPortPinType
    {
        Input,
        Output
    }

    public enum EPortValueDisplay
    {
        Default,
        HideValue
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PortAttribute : Attribute
    {
        public PortAttribute(EPortPinType pinType, EPortValueDisplay valueDisplay = EPortValueDisplay.Default)
        {
            PinType = pinType;
        }

        public PortAttribute(EPortPinType pinType, int order)
        {
            PinType = pinType;
        }

        public PortAttribute(EPortPinType pinType, bool hideName, int order)
        {
            PinType = pinType;
        }

        public EPortPinType PinType { get; }
    }
}
