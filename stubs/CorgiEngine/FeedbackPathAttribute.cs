// Stand-in for MoreMountains.Feedbacks.FeedbackPathAttribute: where a feedback is listed in the
// feedbacks' add menu; no effect at run time.
using System;

namespace MoreMountains.Feedbacks
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FeedbackPathAttribute : Attribute
    {
        public FeedbackPathAttribute(string path) { }
    }
}
