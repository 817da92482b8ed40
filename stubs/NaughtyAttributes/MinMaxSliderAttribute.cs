// Stand-in for NaughtyAttributes.MinMaxSliderAttribute: in the inspector, a two-ended slider; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class MinMaxSliderAttribute : Attribute
    {
        public MinMaxSliderAttribute(float minValue, float maxValue) { }
    }
}
