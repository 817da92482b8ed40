// Stand-in for UnityEngine.RequireComponent: AddComponent adds the required type first.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }
}
