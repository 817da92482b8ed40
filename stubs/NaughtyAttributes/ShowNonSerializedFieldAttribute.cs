// Stand-in for NaughtyAttributes.ShowNonSerializedFieldAttribute: in the inspector, shows a field that is not serialized; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ShowNonSerializedFieldAttribute : Attribute
    {
    }
}
