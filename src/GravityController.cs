/*
 * Turns the character's gravity when it touches a surface on an enabled side, checked every frame.
 * A contact above takes priority over one on the left, and the left over the right. Left sets the
 * angle to -90 and right to 90.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;

public class GravityController : MonoBehaviour
{
    private CorgiController _corgiController;
    private CharacterGravity _characterGravity;

    private float angulo;

    public bool activateLeft;
    public bool activateRight;
    public bool activateBellow = true;
    public bool activateAbove;

    private void Start() {
        _corgiController = GetComponent<CorgiController>();
        _characterGravity = GetComponent<CharacterGravity>();
    }

    private void Update()
    {
        if (_corgiController.State.IsCollidingAbove && activateAbove) {
            // The stored angle is changed relative to its last value, so after a left contact at
            // -90 a contact above gives 90.
            _characterGravity.SetGravityAngle(angulo += 180);
        }
        else if (_corgiController.State.IsCollidingLeft && activateLeft) {
            _characterGravity.SetGravityAngle(angulo = -90);
        }
        else if (_corgiController.State.IsCollidingRight && activateRight) {
            _characterGravity.SetGravityAngle(angulo = 90);
        }
    }
}
