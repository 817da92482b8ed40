/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour of its own.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class PreloadSceneZone : MonoBehaviour
{
}
