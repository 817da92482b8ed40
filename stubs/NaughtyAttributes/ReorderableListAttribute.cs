// Stand-in for NaughtyAttributes.ReorderableListAttribute: in the inspector, shows a list whose items can be reordered; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ReorderableListAttribute : Attribute
    {
    }
}
