using MoreMountains.CorgiEngine;
using Script.Alpha;
using UnityEngine;

/// <summary>
/// Declares no members, so it carries no state or behaviour.
/// </summary>
public class AnimUnhideTool
{
}
