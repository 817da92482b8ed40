using Fungus;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Translates the text of a control label once it has been set
/// </summary>
public class TMProControls : MonoBehaviour {
    // Refs
    TextMeshProUGUI _tmp;
    bool _initialized;
    string _originalActionName;

    /// <see cref="MonoBehaviour.Start"/>
    private void Start() {
        _tmp = GetComponent<TextMeshProUGUI>();
    }

    /// <see cref="MonoBehaviour.Update"/>
    void Update() {
        // The label counts as set once its text differs from the placeholder "Label".
        if (!_initialized && _tmp && _tmp.text != "Label") {
            _initialized = true;
        }
    }

    /// <see cref="MonoBehaviour.OnEnable"/>
    private void OnEnable() {
        StartCoroutine(Translate());
    }

    /// <summary>Coroutine that waits for the label to be set and then localizes it.</summary>
    private IEnumerator Translate() {
        yield return new WaitUntil(() => {
            return _initialized;
        });
        // On re-enable, the text already holds a translation, so the stored action name is
        // restored before translating again. This avoids looking up a key built from translated
        // text.
        if (_originalActionName != null) _tmp.text = _originalActionName;
        _originalActionName = _tmp.text;
        _tmp.text = Localization.GetLocalizedString("Controls." + _tmp.text);
    }
}
