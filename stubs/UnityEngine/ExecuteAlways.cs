// Stand-in for UnityEngine.ExecuteAlways: runs a script in the editor too; no effect here, where
// only play mode exists.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteAlways : Attribute
    {
    }
}
