/*
 * Serializable scroll and rotation settings: X and Y scroll speeds plus a rotation center and
 * speed, with no range limits.
 */
using UnityEngine;

[System.Serializable]
public class SpriteMovementParameters
{
    [SerializeField] public float xScrollSpeed;
    [SerializeField] public float yScrollSpeed;
    [SerializeField] public Vector2 rotationCenter;
    [SerializeField] public float rotationSpeed;
}
