// Stand-in for NaughtyAttributes.HideIfAttribute: in the inspector, hides the field while the
// conditions hold; no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition) { }

        public HideIfAttribute(EConditionOperator conditionOperator, params string[] conditions) { }
    }
}
