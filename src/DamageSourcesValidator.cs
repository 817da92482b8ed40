/*
 * Lets the attached Health take damage only while the king stands inside one of the configured
 * angular sectors around this object. Start makes the Health invulnerable and listens to
 * OnHitZeroDamage, which reports the hits it blocks. For each blocked hit, the handler measures
 * the king's angle from the pivot (position plus offset). If that angle falls inside a sector, it
 * briefly lifts invulnerability and applies the same damage again. OnDrawGizmos draws each sector
 * in the Scene view with its own color and arc radius.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(Health))]
public class DamageSourcesValidator : MonoBehaviour {
    [SerializeField] private Vector2 offset;
    [SerializeField, ReorderableList] private List<DamageSource> damageSources;

    private Health _health;
    /// <summary>
    /// True only while OnHitZeroDamage is applying a hit again, so that a nested call made during
    /// that time is ignored.
    /// </summary>
    private bool _receivingDamage;

    private void Awake() {
        _health = GetComponent<Health>();
    }

    private void Start() {
        _health.Invulnerable = true;
        _health.OnHitZeroDamage += OnHitZeroDamage;
    }

    private void OnHitZeroDamage(Health receiver, GameObject instigator, int damage,
        float flickerDuration, float invincibilityDuration) {
        if (_receivingDamage)
            return;

        // The angle is measured to the king's position, not to the instigator passed to this
        // handler.
        if(!CheckValidSource(KingVariables._theKing))
            return;

        _receivingDamage = true;
        receiver.Invulnerable = false;
        receiver.Damage(damage, instigator, flickerDuration, invincibilityDuration);
        // Restores invulnerability so that every later hit goes through the sector check again.
        receiver.Invulnerable = true;
        _receivingDamage = false;
    }

    private bool CheckValidSource(GameObject instigator) {
        Vector3 relativeSource = instigator.transform.position - (transform.position + (Vector3)offset);
        // SignedAngle about the Z axis gives -180..180, counter-clockwise from transform.right;
        // the next line maps it to 0..360, so -90 becomes 270.
        float angle = Vector3.SignedAngle(transform.right, relativeSource, Vector3.forward);
        angle = (360 + angle) % 360;

        // Both bounds are exclusive, so a king exactly on a sector edge is rejected; an empty list
        // rejects every hit.
        return damageSources.Any(source => angle > source.Angle.x && angle < source.Angle.y);
    }

    private void OnDrawGizmos() {
        // Boundary lines grow one unit longer per sector, so with 3 sectors each line is 4 units
        // long.
        int depth = 1 + damageSources.Count;
        Vector3 position = transform.position + (Vector3)offset;

        for (int i = 0; i < damageSources.Count; i++) {
            var source = damageSources[i];

            // A default (all-zero) color, or one equal to the previous entry's, is replaced by a
            // random fully saturated hue with brightness 0.5–1. DamageSource is a class, so the
            // new color stays in the list.
            if (source.GizmoColor == default)
                source.GizmoColor = Random.ColorHSV(0f, 1f, 1f, 1f, 0.5f, 1f);
            else if(i > 0 && source.GizmoColor == damageSources[i -1].GizmoColor)
                source.GizmoColor = Random.ColorHSV(0f, 1f, 1f, 1f, 0.5f, 1f);

            Gizmos.color = source.GizmoColor;
            
            var minAngle = Quaternion.AngleAxis(source.Angle.x, Vector3.forward);
            var maxAngle = Quaternion.AngleAxis(source.Angle.y, Vector3.forward);

            Vector3 minDirection = minAngle * transform.right;
            Gizmos.DrawLine(position, position + minDirection * depth);
            Vector3 maxDirection = maxAngle * transform.right;
            Gizmos.DrawLine(position, position + maxDirection * depth);

            Vector3 previousPoint = Vector3.zero;
            float range = source.Angle.y - source.Angle.x;
            // Steps in whole degrees from the min direction. With a sector of 30..90 the range is
            // 60, so points 0..59° are joined into an arc of radius 1 + 0.5 × index.
            for (int j = 0; j < range; j++) {
                var angle = Quaternion.AngleAxis(j, Vector3.forward);
                Vector3 direction = position + angle * minDirection  * (1 + 0.5f * i);
            
                if(j > 0)
                    Gizmos.DrawLine(direction, previousPoint);

                previousPoint = direction;            
            }
        }
    }

    /// <summary>
    /// One accepted sector: Angle.x and Angle.y are the lower and upper bounds in degrees, 0..360,
    /// counter-clockwise from transform.right.
    /// </summary>
    [System.Serializable]
    private class DamageSource {
        [SerializeField, MinMaxSlider(0, 360)] private Vector2 angle;
        [SerializeField, ReadOnly] private Color gizmoColor;

        public Vector2 Angle {
            get => angle;
            set => angle = value;
        }

        public Color GizmoColor {
            get => gizmoColor;
            set => gizmoColor = value;
        }
    }
}
