// Stand-in for UnityEngine.ExecuteInEditMode: runs a script in edit mode too; no effect here, where
// only play mode exists.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
