// Stand-in for UnityEngine.KeyCode: the keyboard keys that the scripts read.
namespace UnityEngine
{
    public enum KeyCode
    {
        I = 105,
        O = 111,
        P = 112
    }
}
