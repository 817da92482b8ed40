// Stand-in for MoreMountains.Feedbacks.FeedbackHelpAttribute: a feedback's help text in the
// inspector; no effect at run time.
using System;

namespace MoreMountains.Feedbacks
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FeedbackHelpAttribute : Attribute
    {
        public FeedbackHelpAttribute(string helpText) { }
    }
}
