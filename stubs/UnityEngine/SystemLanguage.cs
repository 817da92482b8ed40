// Stand-in for UnityEngine.SystemLanguage: the languages the system can run in.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Unknown = 42
    }
}
