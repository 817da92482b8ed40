// Stand-in for NaughtyAttributes.AllowNestingAttribute: in the inspector, lets the other attributes work inside a nested class; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class AllowNestingAttribute : Attribute
    {
        public AllowNestingAttribute() { }
    }
}
