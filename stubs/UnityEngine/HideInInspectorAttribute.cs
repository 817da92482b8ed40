// Stand-in for UnityEngine.HideInInspectorAttribute: hides the field in the inspector; no effect at run time.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field|AttributeTargets.Property)]
    public sealed class HideInInspectorAttribute : Attribute
    {
        public HideInInspectorAttribute() { }
    }
}
