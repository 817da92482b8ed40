/*
 * Switches the parent's Corgi Engine components off while this object's renderer is outside every
 * camera, and back on when it returns. Start caches the parent's CorgiController, Character,
 * Pushable and SpriteRenderer once. The two visibility callbacks then toggle whichever were found,
 * using the _model object instead when the parent has no SpriteRenderer.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class VisibleOnCameraParent : MonoBehaviour
{
    private CorgiController _corgiController;
    private Character _character;
    private SpriteRenderer _renderer;
    private Pushable _pushable;
    public GameObject _model;

    private void Start()
    {
        // The parent must have a CorgiController, because both visibility callbacks use it without
        // a null check.
        _corgiController = transform.parent.GetComponent<CorgiController>();
        if (transform.parent.GetComponent<Character>() != null) {
            _character = transform.parent.GetComponent<Character>();
        }

        if (transform.parent.GetComponent<Pushable>() != null) {
            _pushable = transform.parent.GetComponent<Pushable>();
        }

        if (transform.parent.GetComponent<SpriteRenderer>() != null) {
            _renderer = transform.parent.GetComponent<SpriteRenderer>();
        }
    }

    /// <summary>
    /// Unity sends these callbacks for a renderer on this object, not the parent, so they keep
    /// arriving while the parent's renderer is disabled.
    /// </summary>
    private void OnBecameInvisible()
    {
        deactivate(); 
    }

    private void OnBecameVisible()
    {
        _corgiController.enabled = true;
        if (_character != null) {
            _character.enabled = true;    
        }

        if (_pushable != null) {
            _pushable.enabled = true;
        }
        // _model is shown only when the parent had no SpriteRenderer, so the renderer and _model
        // are never both toggled.
        if (_renderer != null) {
            _renderer.enabled = true;
        }
        else {
            _model.SetActive(true);
        }
    }

    private void deactivate()
    {
        _corgiController.enabled = false;
        if (_character != null) {
            _character.enabled = false;    
        }
        
        if (_pushable != null) {
            _pushable.enabled = false;
        }

        if (_renderer != null) {
            _renderer.enabled = false;
        }
        else if( _model != null){
            _model.SetActive(false);
        }
    }
}
