/*
 * Leans this object around z toward tilt times the character's horizontal speed, clamped to [-1,
 * 1], smoothed over about smooth seconds.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class scrTilt : MonoBehaviour
{
    [SerializeField] private GameObject charCTRL;
    [SerializeField] private float tilt;
    [SerializeField] private float smooth;

    private CorgiController _characterController;
    private CharacterFly _characterFly;

    private float angleSpdRef;
    private float spd;

    // Start is called before the first frame update
    void Start()
    {
        _characterController = charCTRL.GetComponent<CorgiController>();
        
    }

    // Update is called once per frame
    void Update()
    {
        spd = Mathf.Clamp(_characterController.Speed.x, -1f, 1f);

        // E.g. tilt 15 with speed.x 3 clamps to a 15 degree target, and speed.x -0.5 gives -7.5;
        // SmoothDampAngle handles the wrap from 350 to -10.
        var angle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.z, tilt * spd, ref angleSpdRef, smooth);
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }
}
