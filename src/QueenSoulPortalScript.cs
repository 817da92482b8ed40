/*
 * Runs a portal walk-through: it may play a cinematic feedback, freezes the king, starts the
 * walk-into-background animation and then loads a level. Normal portals depend on the
 * Cinematic2Done flag and the oracle portal on Cinematic4Done. Until the flag exists, the player
 * goes to the matching story animation level at entry 0 instead of goToLevelName and
 * entryPointNumber.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Feedbacks;
using UnityEngine;

public class QueenSoulPortalScript : MonoBehaviour
{
    private Animator kingAnimator;
    private FreezeKingScript _freezeKingScript;
    [SerializeField] private float kingWalkBackgroundTime;
    [SerializeField] private string goToLevelName;
    [SerializeField] private int entryPointNumber;
    [SerializeField] private bool oraclePortal;
    [SerializeField] private MMFeedbacks goToCinematic2Feedbacks;
    [SerializeField] private MMFeedbacks goToCinematic4Feedbacks;
    private GoToLevelEntryPoint _goToLevelEntryPoint;

    void Awake()
    {
        kingAnimator = KingVariables._kingAnimator;
        _freezeKingScript = GetComponent<FreezeKingScript>();
        _goToLevelEntryPoint = GetComponent<GoToLevelEntryPoint>();
    }

    void Start()
    {
        // Start assigns the same three references again, picking up whatever KingVariables holds
        // at that point.
        kingAnimator = KingVariables._kingAnimator;
        _freezeKingScript = GetComponent<FreezeKingScript>();
        _goToLevelEntryPoint = GetComponent<GoToLevelEntryPoint>();
    }

    public void OpenPortal()
    {
        StartCoroutine(OpenPortalCoroutine());
        
    }
    
    private IEnumerator OpenPortalCoroutine()
    {
        // A non-oracle portal checks Cinematic2, while the oracle portal only checks Cinematic4.
        if (!oraclePortal && !ESAsync.KeyExists("Cinematic2Done"))
        {
            // Null-conditional, so a portal without this feedback assigned skips it.
            goToCinematic2Feedbacks?.PlayFeedbacks();
        }
        else if(oraclePortal && !ESAsync.KeyExists("Cinematic4Done"))
        {
            goToCinematic4Feedbacks?.PlayFeedbacks();
        }
        
        _freezeKingScript.FreezeKing();
        yield return new WaitForSeconds(1f);
        kingAnimator.SetBool("WalkBackground", true);

        // Only a fifth of kingWalkBackgroundTime passes before the level request, e.g. 2.5 gives
        // 0.5 seconds.
        yield return new WaitForSeconds(kingWalkBackgroundTime/5);
        if (!oraclePortal)
        {
            if (ESAsync.KeyExists("Cinematic2Done"))
            {
                _goToLevelEntryPoint.GoToNextLevelFromMap(goToLevelName,entryPointNumber);
            }
            else
            {
                _goToLevelEntryPoint.GoToNextLevelFromMap("StoryAnimations02",0);
            }

        }
        else
        {
            if (ESAsync.KeyExists("Cinematic4Done"))
            {
                _goToLevelEntryPoint.GoToNextLevelFromMap(goToLevelName,entryPointNumber);
            }
            else
            {
                _goToLevelEntryPoint.GoToNextLevelFromMap("StoryAnimations04",0);
            }
        }

    }
}
