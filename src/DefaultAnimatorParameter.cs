/*
 * In Awake, writes one float, int and bool parameter and fires one trigger on the Animator of this
 * object. A slot is used only when its name is non-empty. An Animator must be on the same
 * GameObject.
 */
using UnityEngine;

public class DefaultAnimatorParameter : MonoBehaviour
{
    [Header("Float")]
    [SerializeField] private string floatName;
    [SerializeField] private float floatValue;
    [Header("Int")]
    [SerializeField] private string intName;
    [SerializeField] private int intValue;
    [Header("Bool")]
    [SerializeField] private string boolName;
    [SerializeField] private bool boolValue;
    [Header("Trigger")]
    [SerializeField] private string triggerName;

    private Animator _animator;

    private void Awake()
    {
        _animator = GetComponent<Animator>();

        if(!string.IsNullOrEmpty(floatName))
            _animator.SetFloat(floatName, floatValue);
        if(!string.IsNullOrEmpty(intName))
            _animator.SetInteger(intName, intValue);
        if(!string.IsNullOrEmpty(boolName))
            _animator.SetBool(boolName, boolValue);
        if(!string.IsNullOrEmpty(triggerName))
            _animator.SetTrigger(triggerName);
    }
}
