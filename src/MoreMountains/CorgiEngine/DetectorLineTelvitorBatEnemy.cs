/*
 * An AI decision that casts rays or boxes from the character against TargetLayer, to the left, the
 * right or downward depending on DetectionDirection and facing. It then checks line of sight to
 * the hit on ObstaclesLayer. On a visible hit it sets the brain's target and drives every attached
 * IController through enter and action calls; otherwise it runs exit and no-action calls and
 * clears the target. _firstControllerCall and _wasInside carry state between calls, so
 * OnControllerEnter and OnControllerExit fire only on the transition into or out of detection.
 * Initialization must run before Decide, because detection reads the cached Character.
 */
namespace MoreMountains.CorgiEngine
{
    using UnityEngine;
    using MoreMountains.Tools;

    /// <summary>
    /// A detector of Line Telvitor
    /// Add a component of this type onto an object, give it a target and it'll send an event when that target passes in its detection zone (defined by the DetectionDistance and RayWidth params)
    /// You also get a gizmo for debug purposes
    /// Add one onto your object, along with a Brain (see AIBrain.cs), give it a target (most likely the player) and a few other parameters and you're set
    /// </summary>
    public class DetectorLineTelvitorBatEnemy : AIDecision
    {
        /// the possible methods to detect collisions with
        public enum DetectMethods { Ray, WideRay }
        /// the possible directions
        public enum DetectionDirections { Front, Back, Both, Bottom }

        /// the selected detection method : ray or box
        public DetectMethods DetectMethod;
        /// the direction the detector will look at : front (relative to the character's orientation), back, both ways, or below
        public DetectionDirections DetectionDirection;
        /// the layer(s) to look for targets in
        public LayerMask TargetLayer;
        /// the layer(s) to look for obstacles in
        public LayerMask ObstaclesLayer;
        /// <summary>
        /// When true, the obstacle ray and the rightward hit distance are measured from
        /// transform.position instead of the offset origin; leftward and downward distances always
        /// use the offset origin.
        /// </summary>
        public bool obstaclesFromTransform = false;
        /// the width of the detection ray
        public float RayWidth = 1f;
        /// the maximum distance the detector can reach
        public float DetectionDistance = 10f;
        /// an optional offset to apply to the detector's origin
        public Vector3 DetectionOriginOffset = new Vector3(0, 0, 0);

        /// <summary>
        /// Starts opaque yellow; Initialization lowers its alpha to 0.25, and each wide-ray gizmo
        /// draw lowers it to 0.1 for the next draw.
        /// </summary>
        protected Color _gizmosColor = Color.yellow;
        protected Vector2 _boxcastSize = Vector2.zero;
        protected Vector2 _direction;
        protected Vector2 _facingDirection;
        protected float _distanceToTarget;
        protected Vector2 _raycastOrigin;
        protected Character _character;
        protected bool _drawLeftGizmo = false;
        protected bool _drawRightGizmo = false;
        protected Vector3 _gizmoCenter;
        protected Vector3 _gizmoSize;
        /// <summary>
        /// Set by Initialization but not read by the methods here.
        /// </summary>
        protected bool _init;
        /// <summary>
        /// True while the target was not visible on the previous call; it starts true, so the first
        /// visible detection fires OnControllerEnter.
        /// </summary>
        private bool _firstControllerCall = true;

        /// <summary>
        /// Written to CharacterFly.FlySpeed on every Decide while the brain has no target and
        /// mustFlyAgain is set.
        /// </summary>
        public float flySpeed;
        public bool mustFlyAgain;
        /// <summary>
        /// When set, a target lost while KingVariables._health is temporarily invulnerable is still
        /// treated as detected, provided it was visible on the previous call.
        /// </summary>
        public bool preventExitWhenTemporaryInvulnerable;
        // SPIDER VARIABLES
        [Header("Enemies")]
        public bool spiderEnemy;
        // SKULL SLIME VARIABLES
        public bool skullSlime;
        // GIANT SKULL VARIABLES
        public bool skullGiant;
        // ARCHER AND WARRIOR SKULL VARIABLES
        public bool skullArcher;
        public bool skullWarrior;
        // ALL CONTROLLERS
        private IController[] _iControllers;
        /// <summary>
        /// True after a call that ended with a visible target; OnEnterState and every non-visible
        /// outcome reset it.
        /// </summary>
        [SerializeField, ReadOnly] private bool _wasInside = false;

        private void Awake()
        {
            // Collected once; every controller loop below walks this array in the same order.
            _iControllers = GetComponents<IController>();
        }

        /// <summary>
        /// On start, we grab our Character component
        /// </summary>
        public override void Initialization()
        {
            // DetectTarget reads IsFacingRight on this on every call, so this has to be assigned
            // before Decide runs.
            _character = this.gameObject.GetComponent<Character>();
            _gizmosColor.a = 0.25f;
            _init = true;
        }

        public override void OnEnterState()
        {
            base.OnEnterState();
            // Clears the invulnerability carry-over so it cannot extend a detection from a
            // previous state; _firstControllerCall is left as it was.
            _wasInside = false;
        }

        /// <summary>
        /// On Decide(), we cast a ray to detect a target
        /// </summary>
        public override bool Decide()
        {
            // Restores flying speed only while nothing is targeted, before this call's detection
            // may set a new target.
            if (_brain.Target == null && mustFlyAgain)
            {
                gameObject.GetComponent<CharacterFly>().FlySpeed = flySpeed;
            }
            return DetectTarget();
        }        

        /// <summary>
        /// Detects whether there's a target in front, behind or below the character
        /// </summary>
        /// <returns></returns>
        protected virtual bool DetectTarget()
        {
            // horizontal detection
            bool detection = false;
            // Per-call results are reset, so a value left from the previous call never leaks into
            // this one.
            _distanceToTarget = 0;
            Transform target = null;
            _drawLeftGizmo = false;
            _drawRightGizmo = false;

            // we set our detection offsets
            _boxcastSize.x = DetectionDistance / 5;
            _boxcastSize.y = RayWidth;
            if (_character.IsFacingRight)
            {
                _facingDirection = Vector2.right;
            }
            else
            {
                _facingDirection = Vector2.left;
            }

            // Only the x offset is halved and mirrored by facing. At x = 5 with an offset of 2,
            // the origin is 6 facing right and 4 facing left; the y offset applies unchanged.
            _raycastOrigin.x = transform.position.x + (_facingDirection.x * DetectionOriginOffset.x / 2);
            _raycastOrigin.y = transform.position.y + DetectionOriginOffset.y;

            RaycastHit2D raycast;

            // Leftward cast: for Both, for Front while facing left, or for Back while facing
            // right.
            if ((DetectionDirection == DetectionDirections.Both)
                || ((DetectionDirection == DetectionDirections.Front) && !_character.IsFacingRight)
                || ((DetectionDirection == DetectionDirections.Back) && _character.IsFacingRight))
            {
                if (DetectMethod == DetectMethods.Ray)
                {
                    raycast = MMDebug.RayCast(_raycastOrigin, Vector2.left, DetectionDistance, TargetLayer, MMColors.Gold, true);
                }
                else
                {
                    // The box is centred half its width to the right, so it spans from the origin
                    // rightward by its width before sweeping left over DetectionDistance.
                    raycast = Physics2D.BoxCast(_raycastOrigin + Vector2.right * _boxcastSize.x / 2, _boxcastSize, 0f, Vector2.left, DetectionDistance, TargetLayer);

                    // These three debug rays only draw an outline of the swept area; their hits
                    // are discarded.
                    MMDebug.RayCast(_raycastOrigin + Vector2.up * RayWidth / 2, Vector2.left, DetectionDistance, TargetLayer, MMColors.Gold, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidth / 2, Vector2.left, DetectionDistance, TargetLayer, MMColors.Gold, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidth / 2 + Vector2.left * DetectionDistance, Vector2.up, RayWidth, TargetLayer, MMColors.Gold, true);
                    _drawLeftGizmo = true;
                }

                // A RaycastHit2D converts to true only when a collider was hit.
                if (raycast)
                {
                    detection = true;
                    _direction = Vector2.left;
                    _distanceToTarget = Vector2.Distance(_raycastOrigin, raycast.point);
                    target = raycast.collider.gameObject.transform;
                }
            }

            // bottom detection
            if (((DetectionDirection == DetectionDirections.Bottom) && _character.IsFacingRight) 
                || ((DetectionDirection == DetectionDirections.Bottom) && !_character.IsFacingRight))
            {
                if (DetectMethod == DetectMethods.Ray)
                {
                    raycast = MMDebug.RayCast(_raycastOrigin, Vector2.down, DetectionDistance, TargetLayer, MMColors.Gold, true);
                }
                else
                {
                    // The same right-shifted box as the leftward cast is swept straight down.
                    raycast = Physics2D.BoxCast(_raycastOrigin + Vector2.right * _boxcastSize.x / 2, _boxcastSize, 0f, Vector2.down, DetectionDistance, TargetLayer);

                    MMDebug.RayCast(_raycastOrigin + Vector2.up * RayWidth / 2, Vector2.down, DetectionDistance, TargetLayer, MMColors.Gold, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidth / 2, Vector2.down, DetectionDistance, TargetLayer, MMColors.Gold, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidth / 2 + Vector2.down * DetectionDistance, Vector2.up, RayWidth, TargetLayer, MMColors.Gold, true);
                    _drawLeftGizmo = true;
                }

                if (raycast)
                {
                    detection = true;
                    _direction = Vector2.down;
                    _distanceToTarget = Vector2.Distance(_raycastOrigin, raycast.point);
                    target = raycast.collider.gameObject.transform;
                }
            }

            // Chosen once here; the rightward distance, the invulnerability distance and the
            // obstacle ray all start from it.
            Vector2 startPos = obstaclesFromTransform ? (Vector2)transform.position : _raycastOrigin;

            // This runs after the leftward cast, so with Both and hits on each side, the
            // right-hand target, direction and distance overwrite the left-hand ones.
            if ((DetectionDirection == DetectionDirections.Both)
                || ((DetectionDirection == DetectionDirections.Front) && _character.IsFacingRight)
                || ((DetectionDirection == DetectionDirections.Back) && !_character.IsFacingRight))
            {
                if (DetectMethod == DetectMethods.Ray)
                {
                    raycast = MMDebug.RayCast(_raycastOrigin, Vector2.right, DetectionDistance, TargetLayer, MMColors.DarkOrange, true);
                }
                else
                {
                    raycast = Physics2D.BoxCast(_raycastOrigin - Vector2.right * _boxcastSize.x / 2, _boxcastSize, 0f, Vector2.right, DetectionDistance, TargetLayer);

                    MMDebug.RayCast(_raycastOrigin + Vector2.up * RayWidth / 2, Vector2.right, DetectionDistance, TargetLayer, MMColors.DarkOrange, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidth / 2, Vector2.right, DetectionDistance, TargetLayer, MMColors.DarkOrange, true);
                    MMDebug.RayCast(_raycastOrigin - Vector2.up * RayWidth / 2 + Vector2.right * DetectionDistance, Vector2.up, RayWidth, TargetLayer, MMColors.DarkOrange, true);
                    _drawLeftGizmo = true;
                }

                if (raycast)
                {
                    detection = true;
                    _direction = Vector2.right;
                    _distanceToTarget = Vector2.Distance(startPos, raycast.point);
                    target = raycast.collider.gameObject.transform;
                }
            }

            // Grace case: nothing was hit this call, but the target was visible last call.
            if (!detection)
            {
                // All three must hold: the target was visible on the previous call, the option is
                // enabled, and the health is still temporarily invulnerable.
                bool stillInvulnerable = _wasInside && preventExitWhenTemporaryInvulnerable && KingVariables._health.TemporaryInvulnerable;
                if (stillInvulnerable)
                {
                    // The distance and target now come from KingVariables._theKing rather than
                    // from a hit, and the obstacle check below still applies.
                    _distanceToTarget = Vector2.Distance(startPos, KingVariables._theKing.transform.position);
                    target = KingVariables._theKing.transform;
                    detection = true;
                }
            }

            if (detection)
            {
                // to know if the target is behind obstacles or not
                Vector2 direction = (Vector2)target.transform.position - startPos;
                // The ray runs from startPos to the target's position, over exactly that length,
                // on ObstaclesLayer only.
                RaycastHit2D raycast2 = MMDebug.RayCast(startPos, direction.normalized, direction.magnitude, ObstaclesLayer, Color.gray, true);

                // The target counts as hidden only when an obstacle lies closer than the measured
                // distance. With a target 6 away and an obstacle hit at 4 the target is hidden;
                // with an obstacle at 7 it stays visible.
                if (raycast2 && _distanceToTarget > raycast2.distance)
                {
                    // Exit fires only if the target was visible last call. The invulnerability
                    // test runs once per controller, so exits are skipped while invulnerable.
                    if (!_firstControllerCall)
                    {
                        foreach (IController iController in _iControllers)
                        {
                            if (!KingVariables._health.TemporaryInvulnerable)
                                iController.OnControllerExit();
                        }
                    }
                    // NoAction runs on every blocked call, not only on the transition.
                    foreach (IController iController in _iControllers)
                    {
                        iController.NoAction();
                    }
                    // This mirrors the not-detected branch, so the next visible call fires
                    // OnControllerEnter again.
                    _firstControllerCall = true;
                    _wasInside = false;
                    _brain.Target = null;
                    return false;
                }

                _brain.Target = target;

                // controllers
                if (_firstControllerCall)
                {
                    foreach (IController iController in _iControllers)
                    {
                        iController.OnControllerEnter();
                    }
                }

                // Each enabled enemy flag looks up its controller and calls action on every
                // visible call; a missing component would be dereferenced as null.
                if (spiderEnemy)
                {
                    GetComponent<JumpingEnemyController>().action();
                }
                if (skullSlime)
                {
                    GetComponent<SkullSlimeController>().action();
                }
                if (skullGiant)
                {
                    GetComponent<SkullGiantController>().action();
                }
                if (skullArcher)
                {
                    GetComponent<SkullArcherController>().action();
                }

                // Action runs on every call with a visible target, after any OnControllerEnter.
                foreach (IController iController in _iControllers)
                {
                    iController.Action();
                }
                // Later visible calls skip OnControllerEnter until a loss or a block resets this.
                _firstControllerCall = false;
                _wasInside = true;
            }
            else
            {
                if (spiderEnemy)
                {
                    // Tells the jumping controller to stop on every call without a detection.
                    GetComponent<JumpingEnemyController>().mustStop = true;
                }
                // controllers
                if (!_firstControllerCall)
                {
                    foreach (IController iController in _iControllers)
                    {
                        iController.OnControllerExit();
                    }
                }
                foreach (IController iController in _iControllers)
                {
                    iController.NoAction();
                }
                _firstControllerCall = true;
                _wasInside = false;
                // Clearing the target also lets Decide reapply flySpeed on the next call.
                _brain.Target = null;
            }


            // Returns true for a visible hit or for the invulnerability carry-over.
            return detection;
        }
        
        /// <summary>
        /// Draws a debug gizmo in the editor when the detector is in wide ray mode
        /// </summary>
        protected virtual void OnDrawGizmos()
        {
            // Only wide-ray mode is drawn; Bottom matches neither cube condition below, so it
            // draws nothing.
            if (DetectMethod == DetectMethods.WideRay)
            {
                // The colour is copied before its alpha is lowered, so the 0.1 alpha takes effect
                // from the next draw.
                Gizmos.color = _gizmosColor;
                _gizmosColor.a = 0.1f;

                // In play mode the offset is mirrored by the facing stored in the last
                // DetectTarget; in the editor it is applied unmirrored.
                if (Application.isPlaying)
                {
                    // we set our detection origin
                    _raycastOrigin.x = transform.position.x + (_facingDirection.x * DetectionOriginOffset.x / 2);
                    _raycastOrigin.y = transform.position.y + DetectionOriginOffset.y;
                }
                else
                {
                    _raycastOrigin.x = transform.position.x + (DetectionOriginOffset.x / 2);
                    _raycastOrigin.y = transform.position.y + DetectionOriginOffset.y;
                }
                // The character is grabbed only in play mode; outside it the zone faces right too.
                bool facingRight = !Application.isPlaying || _character.IsFacingRight;

                if ((DetectionDirection == DetectionDirections.Both)
                    || ((DetectionDirection == DetectionDirections.Front) && !facingRight)
                    || ((DetectionDirection == DetectionDirections.Back) && facingRight))
                {
                    // The cube is centred half the reach to the left: with a distance of 10 it
                    // spans from the origin to 10 units left, and is RayWidth tall.
                    _gizmoCenter = _raycastOrigin + Vector2.left * DetectionDistance / 2;
                    _gizmoSize.x = DetectionDistance;
                    _gizmoSize.y = RayWidth;
                    _gizmoSize.z = 1f;
                    Gizmos.DrawCube(_gizmoCenter, _gizmoSize);
                }

                if ((DetectionDirection == DetectionDirections.Both)
                    || ((DetectionDirection == DetectionDirections.Front) && facingRight)
                    || ((DetectionDirection == DetectionDirections.Back) && !facingRight))
                {
                    // Mirror of the left cube, extending DetectionDistance to the right of the
                    // origin.
                    _gizmoCenter = _raycastOrigin + Vector2.right * DetectionDistance / 2;
                    _gizmoSize.x = DetectionDistance;
                    _gizmoSize.y = RayWidth;
                    _gizmoSize.z = 1f;
                    Gizmos.DrawCube(_gizmoCenter, _gizmoSize);
                }
            }
        }
    }
}
