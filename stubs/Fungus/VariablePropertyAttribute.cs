// Stand-in for Fungus's Fungus.VariablePropertyAttribute: the kinds of variable a command's field
// takes in the flowchart editor; no effect at run time.
using System;

namespace Fungus
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class VariablePropertyAttribute : Attribute
    {
        public VariablePropertyAttribute(params Type[] variableTypes) { }
    }
}
