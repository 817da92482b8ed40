// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.MovingPlatform: a platform with a path of
// points (relative to where it starts) and CurrentSpeed, the speed it moves at, which its riders
// take from it (no rider is carried here). The game's own: CurrentSpeed can be set from outside,
// GoToPathIndex sends the platform to a point of its path, where it stops, and SetMovementSpeed sets
// the speed it moves at. It starts halted at the first end of its path (a closed door, an armed
// trap); ResetEndReached sends it on to the other end, where it halts again.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class MovingPlatform : MonoBehaviour
    {
        public List<Vector3> PathElements = new List<Vector3>();
        public float MovementSpeed = 1f;

        public Vector3 CurrentSpeed { get; set; }

        private Vector3 _origin;
        private int _targetIndex = -1;
        private int _endReached;

        protected virtual void Awake() => _origin = transform.position;

        public virtual void GoToPathIndex(int index) => _targetIndex = index;

        public virtual void SetMovementSpeed(float speed) => MovementSpeed = speed;

        public virtual void ResetEndReached()
        {
            _endReached = _endReached == 0 ? PathElements.Count - 1 : 0;
            GoToPathIndex(_endReached);
        }

        protected virtual void Update()
        {
            if (_targetIndex < 0) return;
            Vector3 target = _origin + PathElements[_targetIndex];
            Vector3 position = Vector3.MoveTowards(transform.position, target, MovementSpeed * Time.deltaTime);
            CurrentSpeed = (position - transform.position) / Time.deltaTime;
            transform.position = position;
            if (position != target) return;
            _targetIndex = -1;
            CurrentSpeed = Vector3.zero;
        }
    }
}
