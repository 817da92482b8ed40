/*
 * Per-clip runtime data for a timeline track that adds or removes a ProCamera2D camera target: the
 * target transform, the action and the clip it came from.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class PC2DAddOrRemoveCameraTargetBehaviour : PlayableBehaviour
{
    public Transform cameraTarget;
    public PC2DAddOrRemoveCameraTarget action;

    public TimelineClip ClipReference { get; set; }
        
    public float ClipStartTime { get { return (float)ClipReference.start; } } 
        
    public override void OnGraphStart(Playable playable)
    {
        // Labels the clip by its action; ClipReference must already be set, which the clip asset
        // does when it creates this behaviour.
        ClipReference.displayName = action == PC2DAddOrRemoveCameraTarget.Add ? "Add Camera Target" : "Remove Camera Target";
        base.OnGraphStart(playable);
    }
}
