/*
 * Holds only two serialized Inspector fields and runs no behaviour.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class SpriteLocator : MonoBehaviour
{
    [SerializeField] private bool showHidden;

    [FormerlySerializedAs("myNameIs")] [SerializeField]
    private string SearchByName;
}
