// Stand-in for Rewired's Rewired.ActionIdPropertyAttribute: in the inspector, an int field picked
// from the actions that the class of constants lists; no effect at run time.
using System;

namespace Rewired
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdPropertyAttribute : Attribute
    {
        public ActionIdPropertyAttribute(Type type) { }
    }
}
