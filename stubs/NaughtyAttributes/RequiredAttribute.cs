// Stand-in for NaughtyAttributes.RequiredAttribute: in the inspector, warns with the message while
// the reference is empty; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RequiredAttribute : Attribute
    {
        public RequiredAttribute(string message = null) { }
    }
}
