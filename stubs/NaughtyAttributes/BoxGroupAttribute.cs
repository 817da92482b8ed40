// Stand-in for NaughtyAttributes.BoxGroupAttribute: in the inspector, groups fields in a box; no
// effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string name = "") { }
    }
}
