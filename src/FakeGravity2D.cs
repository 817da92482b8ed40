/*
 * Adds gravity scaled by mass to velocity each physics step, so mass 2 at 0.02 s adds 0.04 times
 * gravity.
 */
using UnityEngine;

public class FakeGravity2D : MonoBehaviour
{
    private Rigidbody2D _rigidbody2D;

    private void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        _rigidbody2D.velocity += Physics2D.gravity * (_rigidbody2D.mass * Time.fixedDeltaTime);
    }
}
