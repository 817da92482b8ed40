// Stand-in for NaughtyAttributes.ShowIfAttribute: in the inspector, shows the field only while the condition holds; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field|AttributeTargets.Method|AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) { }
    }
}
