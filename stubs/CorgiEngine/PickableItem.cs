// Stand-in for Corgi Engine's MoreMountains.CorgiEngine.PickableItem, with the members the game
// added (pickable, _pickingCollider, the no-argument PickItem, autoPickTime, AutoPickCoroutine):
// the Player's collider entering the trigger picks it if CheckIfPickable allows: PickFeedbacks
// play, Pick runs, and the object is disabled unless it keeps itself for what follows.
using System.Collections;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class PickableItem : MonoBehaviour
    {
        public MMFeedbacks PickFeedbacks;
        [SerializeField] protected bool pickable = true;
        [SerializeField] protected bool disableObjectOnPick = true;
        /// <summary>When above 0, the item picks itself after that many seconds.</summary>
        [SerializeField] protected float autoPickTime;

        protected Collider2D _pickingCollider;

        protected virtual void Start()
        {
            if (autoPickTime > 0) StartCoroutine(AutoPickCoroutine());
        }

        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            _pickingCollider = collider;
            PickItem();
        }

        public virtual void PickItem()
        {
            if (!CheckIfPickable()) return;
            pickable = false;
            PickFeedbacks?.PlayFeedbacks();
            Pick();
            if (disableObjectOnPick) gameObject.SetActive(false);
        }

        /// <summary>Pickable, and touched by the Player.</summary>
        protected virtual bool CheckIfPickable() => pickable && _pickingCollider != null && _pickingCollider.CompareTag("Player");

        protected virtual void Pick() { }

        protected virtual IEnumerator AutoPickCoroutine()
        {
            yield return new WaitForSeconds(autoPickTime);
            PickFeedbacks?.PlayFeedbacks();
            Pick();
            Destroy(gameObject);
        }
    }
}
