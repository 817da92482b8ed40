using System.Collections;
using UnityEngine;

/// <summary>
/// The King's minion, which follows the bow's minionTarget at its offset (at none while cancelOffset).
/// It registers itself in KingVariables as it wakes; SetFollowTarget reads the bow's target anew.
/// </summary>
public class KingMinion : MonoBehaviour
{
    [SerializeField] private Vector3 offset;
    [SerializeField] private float followSpeed;

    private Transform _target;

    public bool cancelOffset { get; set; }

    private void Awake()
    {
        KingVariables._minion = this;
    }

    public IEnumerator SetFollowTarget()
    {
        GameObject target = KingVariables._bowController.minionTarget;
        _target = target != null ? target.transform : null;
        yield break;
    }

    private void Update()
    {
        if (_target == null) return;
        Vector3 goal = _target.position + (cancelOffset ? Vector3.zero : offset);
        transform.position = Vector3.MoveTowards(transform.position, goal, followSpeed * Time.deltaTime);
    }
}
