/*
 * Fires each clip's add or remove action once, when timeline time crosses the clip's start, by
 * comparing this frame's root timeline time with the time seen the frame before.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class PC2DAddOrRemoveCameraTargetMixerBehaviour : PlayableBehaviour
{
    /// <summary>
    /// Timeline time from the previous frame; it starts at 0.
    /// </summary>
    private float _currentTime;
        
    public override void ProcessFrame (Playable playable, FrameData info, object playerData)
    {
        var inputCount = playable.GetInputCount();
        var timelinePlayable = playable.GetGraph().GetRootPlayable(0);
        var timelineTime = (float)timelinePlayable.GetTime();
            
        for (int i = 0; i < inputCount; i++)
        {
            var scriptPlayable = (ScriptPlayable<PC2DAddOrRemoveCameraTargetBehaviour>)playable.GetInput(i);
            var timelineEvent = scriptPlayable.GetBehaviour();

            // Edge test, play mode only: with start 2.0, last 1.98 and now 2.01 it fires; staying
            // past the start or scrubbing backward does not.
            if (Application.isPlaying && 
                _currentTime <= timelineEvent.ClipStartTime && timelineTime > timelineEvent.ClipStartTime)
            {
                if (timelineEvent.action == PC2DAddOrRemoveCameraTarget.Add)
                {
                    ProCamera2D.Instance.AddCameraTarget(timelineEvent.cameraTarget, 1, 1);    
                }
                else
                {
                    ProCamera2D.Instance.RemoveCameraTarget(timelineEvent.cameraTarget);    
                }
            }
        }

        // Stored after the loop so every input compares against the same previous time.
        _currentTime = timelineTime;
    }
}
