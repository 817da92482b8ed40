using System;

/// <summary>
/// Keeps an inspector value between min and max; no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class MinMaxAttribute : Attribute
{
    public MinMaxAttribute(float min, float max) { }
}
