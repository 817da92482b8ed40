// Stand-in for NaughtyAttributes.TagAttribute: in the inspector, a tag picker; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class TagAttribute : Attribute
    {
        public TagAttribute() { }
    }
}
