using MoreMountains.CorgiEngine;
using UnityEngine;

/// <summary>
/// Keyboard keys I, O and P set the animator status to 0, 1 and 2; one key is handled per frame.
/// </summary>
public class scrThroneTest : MonoBehaviour
{
    private Animator animator;

    // Start is called before the first frame update
    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            animator.SetInteger("status", 0);
        }
        else if (Input.GetKeyDown(KeyCode.O))
        {
            animator.SetInteger("status", 1);
        }
        else if (Input.GetKeyDown(KeyCode.P)) animator.SetInteger("status", 2);
    }
}
