// Stand-in for the package's FPD_Icon attribute: names the inspector icon of a module; changes nothing at run time.
using System;

namespace BELRORASpace.FEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FPD_IconAttribute : Attribute
    {
        public FPD_IconAttribute(string iconPath)
        {
        }
    }
}
