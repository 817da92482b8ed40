// Stand-in for Fungus's Fungus.IntegerVariable: a flowchart's whole-number variable.
namespace Fungus
{
    public class IntegerVariable : Variable
    {
        public int Value;
    }
}
