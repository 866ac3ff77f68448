// Stand-in for the NaughtyAttributes inspector library: markers the editor reads; they change nothing at run time.
using System;

namespace NaughtyAttributes
{
    public sealed class HideIfAttribute : Attribute
    {
        /// <summary>
        /// The condition name is dropped in this stub, unlike NaughtyAttributes, which keeps it for
        /// the inspector to look up.
        /// </summary>
        public HideIfAttribute(string condition)
        {
        }
    }

    public sealed class AllowNestingAttribute : Attribute
    {
    }

    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition)
        {
        }
    }

    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    public enum EButtonEnableMode
    {
        Editor
    }

    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text, EButtonEnableMode enabledMode)
        {
        }
    }

    public sealed class ExpandableAttribute : Attribute
    {
    }

    public sealed class DropdownAttribute : Attribute
    {
        public DropdownAttribute(string valuesName)
        {
        }
    }

    public sealed class MinMaxSliderAttribute : Attribute
    {
        public MinMaxSliderAttribute(float minValue, float maxValue)
        {
        }
    }
}
