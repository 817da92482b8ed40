// Stand-in for NaughtyAttributes.InfoBoxAttribute: a note shown above the field in the inspector; no
// effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string text) { }
    }
}
