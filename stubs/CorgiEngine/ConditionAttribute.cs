// Stand-in for MoreMountains.Tools.ConditionAttribute: shows a field in the inspector only while the
// named bool is true; no effect at run time.
using System;

namespace MoreMountains.Tools
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ConditionAttribute : Attribute
    {
        public ConditionAttribute(string conditionBoolean) { }
    }
}
