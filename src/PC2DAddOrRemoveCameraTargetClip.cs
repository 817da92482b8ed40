/*
 * Timeline clip asset that creates a behaviour from the template, hands it this clip's
 * TimelineClip and resolves the exposed target transform against the graph's scene references.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class PC2DAddOrRemoveCameraTargetClip : PlayableAsset, ITimelineClipAsset
{
    public PC2DAddOrRemoveCameraTargetBehaviour template = new PC2DAddOrRemoveCameraTargetBehaviour ();
    public ExposedReference<Transform> cameraTarget;

    public TimelineClip ClipReference { get; set; }
        
    /// <summary>
    /// Declares no blending, extrapolation or other clip capabilities.
    /// </summary>
    public ClipCaps clipCaps { get { return ClipCaps.None; } }

    public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>.Create (graph, template);
        // GetBehaviour returns the behaviour instance inside the playable, so the clip data and
        // resolved target are set on that instance and not on the template.
        var clone = playable.GetBehaviour();
        clone.ClipReference = ClipReference;
        clone.cameraTarget = cameraTarget.Resolve(graph.GetResolver());
        return playable;
    }
}
