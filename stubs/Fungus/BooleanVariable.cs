// Stand-in for Fungus's Fungus.BooleanVariable: a flowchart's true-or-false variable.
namespace Fungus
{
    public class BooleanVariable : Variable
    {
        public bool Value;
    }
}
