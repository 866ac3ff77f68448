// Stand-in for the package's FPD_MinMaxSlider attribute: the inspector range of a min-max pair; changes nothing at run time.
using System;

[AttributeUsage(AttributeTargets.Field)]
public sealed class FPD_MinMaxSliderAttribute : Attribute
{
    public FPD_MinMaxSliderAttribute(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public float Min { get; }

    public float Max { get; }
}
