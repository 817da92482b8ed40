// Stand-in for Fungus's Fungus.CommandInfoAttribute: a command's category, name and help in the
// flowchart editor; no effect at run time.
using System;

namespace Fungus
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandInfoAttribute : Attribute
    {
        public CommandInfoAttribute(string category, string commandName, string helpText) { }
    }
}
