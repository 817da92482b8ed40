/*
 * Moves an on-screen pointer by mouse movement, keeps it inside a circular aim zone, and turns its
 * offset from the center into a unit aim direction that is zero inside a dead zone. TurnOn and
 * TurnOff switch it on and off, set the shared mouse-aiming flag, and reset the direction. Update
 * does nothing until TurnOn has run.
 */
using NaughtyAttributes;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class MouseAimingHUD : MonoBehaviour
{
    [SerializeField]
    [Range(0.1f, 1080f)]
    [InfoBox("Radio de la zona muerta en pixels como base FullHD(1920x1080)")]
    private float deadZoneRadius;

    [SerializeField]
    [Range(0.1f, 1080f)]
    [InfoBox("Radio maximo del raton en pixels como base FullHD(1920x1080)")]
    private float aimZoneRadius;

    [SerializeField]
    private RectTransform deadZone;

    [SerializeField]
    private RectTransform aimingZone;

    [SerializeField]
    private RectTransform pointer;

    [SerializeField]
    private Animator animPointer;

    private static readonly int Visible = Animator.StringToHash("Visible");

    private Player _player;
    private bool   _enabled = false;

    public Vector2 AimDirection { get; private set; }

    private void Start()
    {
        _player = ReInput.players.GetPlayer(0);
    }

    private void Update()
    {
        if (!_enabled)
        {
            return;
        }

        // Set on every enabled frame, so the cursor stays confined to the window while aiming.
        Cursor.lockState = CursorLockMode.Confined;

        Vector2 pointerCurrentPosition = pointer.anchoredPosition;

        if (_player.controllers.hasMouse)
        {
            // Adds this frame's mouse movement in screen pixels to the anchored offset. Without a
            // mouse the pointer stays put but is still clamped.
            pointerCurrentPosition += _player.controllers.Mouse.screenPositionDelta;
        }

        // Keeps the pointer within aimZoneRadius of the anchor. With radius 100, an offset of
        // (120, 160) has length 200 and becomes (60, 80).
        pointerCurrentPosition = Vector2.ClampMagnitude(pointerCurrentPosition, aimZoneRadius);

        pointer.anchoredPosition = pointerCurrentPosition;
        // Distance beyond the dead zone is dropped, so only the direction is kept.
        AimDirection = pointerCurrentPosition.magnitude < deadZoneRadius ? Vector2.zero : pointerCurrentPosition.normalized;
    }

    public void TurnOn()
    {
        // A null animPointer makes both TurnOn and TurnOff do nothing, and repeated calls return
        // early.
        if (animPointer == null || _enabled)
        {
            return;
        }

        _enabled = true;
        KingVariables.mouseAiming = true;

        // Overwrites the inspector radii with half of each zone's height. A zone 200 tall gives a
        // radius of 100.
        deadZoneRadius = deadZone.sizeDelta.y / 2f;
        aimZoneRadius = aimingZone.sizeDelta.y / 2f;
        AimDirection = Vector2.zero;

        pointer.anchoredPosition = Vector2.zero;
    }

    public void TurnOff()
    {
        if (animPointer == null || !_enabled)
        {
            return;
        }

        _enabled = false;
        KingVariables.mouseAiming = false;
        // The cursor is locked again only when the camera is not using mouse movement.
        if (!KingVariables.mouseCameraMoving)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        AimDirection = Vector2.zero;
    }
}
