using UnityEngine;

/// <summary>
/// Gives the object a random rotation on start.
/// </summary>
public class StartRotation : MonoBehaviour {

    /// <see cref="MonoBehaviour.Start"/>
    private void Start() {
        // The integer overload is used, so the angle is a whole degree from 0 to 359.
        float eulerRotation = Random.Range(0, 360);
        gameObject.transform.eulerAngles = new Vector3(0, 0, eulerRotation);
    }

    /// <see cref="MonoBehaviour.Update"/>
    void Update() {
    }
}
