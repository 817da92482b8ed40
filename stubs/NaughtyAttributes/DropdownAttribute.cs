// Stand-in for NaughtyAttributes.DropdownAttribute: in the inspector, a dropdown of the values that the named member gives; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DropdownAttribute : Attribute
    {
        public DropdownAttribute(string valuesName) { }
    }
}
