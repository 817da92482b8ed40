// Stand-in for NaughtyAttributes.OnValueChangedAttribute: in the inspector, calls the named method
// when the field is edited; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string callbackName) { }
    }
}
