// Stand-in for NaughtyAttributes.ButtonAttribute: in the inspector, a button that calls the method;
// no effect at run time.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null) { }

        public ButtonAttribute(string text, EButtonEnableMode enabledMode) { }
    }
}
