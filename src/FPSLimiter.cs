using UnityEngine;

public class FPSLimiter : MonoBehaviour
{
    [Min(1f)]
    [SerializeField] private int fpsTarget = 60;

    [Min(1f)]
    [SerializeField] private int fpsMinJump = 10;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Drops to fpsMinJump whenever the player is not touching ground, and restores fpsTarget
        // on landing. This needs KingVariables._corgiController to be set before the first Update.
        if(!KingVariables._corgiController.State.IsCollidingBelow)
        {
            Application.targetFrameRate = fpsMinJump;
        }
        else
        {
            Application.targetFrameRate = fpsTarget;

        }
    }
}
