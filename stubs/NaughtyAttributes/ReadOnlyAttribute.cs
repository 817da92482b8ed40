// Stand-in for NaughtyAttributes.ReadOnlyAttribute: in the inspector, shows the field greyed out; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ReadOnlyAttribute : Attribute
    {
        public ReadOnlyAttribute() { }
    }
}
