// Stand-in for the package's PGG_SingleLineTwoProperties inspector attribute: draws a second field on the same line; changes nothing at run time.
using System;

namespace BELRORASpace.Generating
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PGG_SingleLineTwoPropertiesAttribute : Attribute
    {
        public PGG_SingleLineTwoPropertiesAttribute(string secondProperty, int firstLabelWidth, int secondLabelWidth, int spacing, int firstOffset, int secondOffset)
        {
        }
    }
}
