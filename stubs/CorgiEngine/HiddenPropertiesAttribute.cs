// Stand-in for MoreMountains.Tools.HiddenPropertiesAttribute: hides an ability's fields in the
// inspector; no effect at run time.
using System;

namespace MoreMountains.Tools
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HiddenPropertiesAttribute : Attribute
    {
        public HiddenPropertiesAttribute(params string[] propertiesNames) { }
    }
}
