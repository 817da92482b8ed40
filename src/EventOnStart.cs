/*
 * Chooses between two feedback sets from a saved bool. The feedbacks play when the nameSaveFile
 * key is missing or stores false, and elseFeedbacks play when it stores true. This runs once in
 * Start, or on every enable when playOnEnable is set.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class EventOnStart : MonoBehaviour
{
    [SerializeField] private MMFeedbacks feedbacks;
    [SerializeField] private MMFeedbacks elseFeedbacks;
    [SerializeField] private string nameSaveFile;
    [SerializeField] private bool playOnEnable;

    private void Start()
    {
        if (playOnEnable) return;
        IfCanPlayFeedback();
    }

    private void Reset()
    {
        // On an editor reset, an existing MMFeedbacks on this object is kept, otherwise one is
        // added.
        if (TryGetComponent(out feedbacks)) return;
        feedbacks = gameObject.AddComponent<MMFeedbacks>();
    }

    private void IfCanPlayFeedback()
    {
        if (ESAsync.KeyExists(""))
            ESAsync.DeleteKey("");
        
        if (!ESAsync.KeyExists(nameSaveFile) || !ESAsync.Load<bool>(nameSaveFile, false))
        {
            feedbacks?.Initialization();
            feedbacks?.PlayFeedbacks();
        }
        else
        {
            elseFeedbacks?.Initialization();
            elseFeedbacks?.PlayFeedbacks();
        }
    }

    private void OnEnable()
    {
        if(playOnEnable)
            IfCanPlayFeedback();
    }
}
