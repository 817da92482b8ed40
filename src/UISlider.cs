/*
 * Shows and hides a UI element by setting the animator's status integer to 1 or 0, optionally
 * hiding it again after a delay; each Show restarts that timer and Hide cancels it.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;

public class UISlider : MonoBehaviour {
    [SerializeField] private bool autoHide;
    [SerializeField, ShowIf("autoHide")] private float hideDelay;
    
    private static readonly int Status = Animator.StringToHash("status");
    private Animator _animator;
    private Coroutine _autoHideCoroutine;

    // ----------------------------------------
    private void Awake() {
        _animator = GetComponent<Animator>();
    }
    
    // ----------------------------------------
    private void Start() {
        // With autoHide on, status is set to 0 hideDelay seconds after Start, even if Show was
        // never called.
        if(autoHide) {
            _autoHideCoroutine = StartCoroutine(AutoHide(hideDelay));
        }
    }
    
    // ----------------------------------------
    // Public methods
    // ----------------------------------------
    
    // Show the UI
    public void Show() {
        _animator.SetInteger(Status, 1);
        if(!autoHide) { return; }
        if(_autoHideCoroutine != null) { StopCoroutine(_autoHideCoroutine); }
        _autoHideCoroutine = StartCoroutine(AutoHide(hideDelay));
    }
    
    // Show the UI until a delay
    public void Show(float hideDelay) {
        // The given delay replaces hideDelay for this timer only, and is ignored when autoHide is
        // off.
        _animator.SetInteger(Status, 1);
        if(!autoHide) { return; }
        if(_autoHideCoroutine != null) { StopCoroutine(_autoHideCoroutine); }
        _autoHideCoroutine = StartCoroutine(AutoHide(hideDelay));
    }
    
    // Hide the UI
    public void Hide() {
        if(_autoHideCoroutine != null) { StopCoroutine(_autoHideCoroutine); }
        _animator.SetInteger(Status, 0);
    }

    // ----------------------------------------
    private IEnumerator AutoHide(float delay) {
        // WaitForSeconds uses scaled time, so the delay does not elapse while Time.timeScale is 0.
        yield return new WaitForSeconds(delay);
        _animator.SetInteger(Status, 0);
    }
}
