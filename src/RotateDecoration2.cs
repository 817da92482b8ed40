using UnityEngine;

//Script utilizado para rotar y facilitar el trabajo con Rotate Decorations

public class RotateDecoration2 : MonoBehaviour
{
    public float speed = 2f;
    public float angle = 6f;
    private float _angle2;
    void Start()
    {
    }

    void Update()
    {
        // Swings between -angle and +angle degrees; with speed 2 one full swing takes about 3.14
        // seconds.
        _angle2 = Mathf.Sin(Time.time * speed) * angle;
        this.transform.rotation = Quaternion.AngleAxis(_angle2, Vector3.back);
    }
}
