/*
 * Makes one of five animators the selected one by setting its integer status parameter to 1 and
 * setting each other animator's status to 0. Each HFile method handles one animator. An animator
 * whose status is -1 is left at -1 by the reset, so that value survives any selection of another
 * animator.
 */
using UnityEngine;

public class FileAnimatorController : MonoBehaviour
{
    [SerializeField] private Animator file1Anim;
    [SerializeField] private Animator file2Anim;
    [SerializeField] private Animator file3Anim;
    [SerializeField] private Animator file4Anim;
    [SerializeField] private Animator file5Anim;

    /// <summary>
    /// The chosen animator is set to 1 even when its status was -1; only the other four go through
    /// the -1 check.
    /// </summary>
    public void HFile1()
    {
        file1Anim.SetInteger("status", 1);
        if (file2Anim.GetInteger("status") != -1)
        {
            file2Anim.SetInteger("status", 0);
        }

        if (file3Anim.GetInteger("status") != -1)
        {
            file3Anim.SetInteger("status", 0);
        }

        if (file4Anim.GetInteger("status") != -1)
        {
            file4Anim.SetInteger("status", 0);
        }

        if (file5Anim.GetInteger("status") != -1)
        {
            file5Anim.SetInteger("status", 0);
        }
    }

    /// <summary>
    /// Same pattern as HFile1, with file2Anim as the selection.
    /// </summary>
    public void HFile2()
    {
        file2Anim.SetInteger("status", 1);
        if (file1Anim.GetInteger("status") != -1)
        {
            file1Anim.SetInteger("status", 0);
        }

        if (file3Anim.GetInteger("status") != -1)
        {
            file3Anim.SetInteger("status", 0);
        }

        if (file4Anim.GetInteger("status") != -1)
        {
            file4Anim.SetInteger("status", 0);
        }

        if (file5Anim.GetInteger("status") != -1)
        {
            file5Anim.SetInteger("status", 0);
        }
    }

    public void HFile3()
    {
        file3Anim.SetInteger("status", 1);
        if (file1Anim.GetInteger("status") != -1)
        {
            file1Anim.SetInteger("status", 0);
        }

        if (file2Anim.GetInteger("status") != -1)
        {
            file2Anim.SetInteger("status", 0);
        }

        if (file4Anim.GetInteger("status") != -1)
        {
            file4Anim.SetInteger("status", 0);
        }

        if (file5Anim.GetInteger("status") != -1)
        {
            file5Anim.SetInteger("status", 0);
        }
    }

    /// <summary>
    /// Example: statuses (1, 0, -1, 0, 0) for files 1 to 5 become (0, 0, -1, 1, 0).
    /// </summary>
    public void HFile4()
    {
        file4Anim.SetInteger("status", 1);
        if (file1Anim.GetInteger("status") != -1)
        {
            file1Anim.SetInteger("status", 0);
        }

        if (file2Anim.GetInteger("status") != -1)
        {
            file2Anim.SetInteger("status", 0);
        }

        if (file3Anim.GetInteger("status") != -1)
        {
            file3Anim.SetInteger("status", 0);
        }

        if (file5Anim.GetInteger("status") != -1)
        {
            file5Anim.SetInteger("status", 0);
        }
    }

    /// <summary>
    /// Same pattern, selecting file5Anim and resetting the first four.
    /// </summary>
    public void HFile5()
    {
        file5Anim.SetInteger("status", 1);
        if (file1Anim.GetInteger("status") != -1)
        {
            file1Anim.SetInteger("status", 0);
        }

        if (file2Anim.GetInteger("status") != -1)
        {
            file2Anim.SetInteger("status", 0);
        }

        if (file3Anim.GetInteger("status") != -1)
        {
            file3Anim.SetInteger("status", 0);
        }

        if (file4Anim.GetInteger("status") != -1)
        {
            file4Anim.SetInteger("status", 0);
        }
    }
}
