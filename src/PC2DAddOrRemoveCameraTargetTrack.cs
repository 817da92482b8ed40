/*
 * Timeline track for add or remove camera target clips; before building the mixer it gives each
 * clip asset its TimelineClip, which the behaviours use for start time and label.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackColor(1f, 0f, 0.3403339f)]
[TrackClipType(typeof(PC2DAddOrRemoveCameraTargetClip))]
public class PC2DAddOrRemoveCameraTargetTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        foreach (var timelineClip in GetClips())
        {
            var clipAsset = timelineClip.asset as PC2DAddOrRemoveCameraTargetClip;
            // The as cast skips clips of any other asset type.
            if (clipAsset != null) clipAsset.ClipReference = timelineClip;
        }

        return ScriptPlayable<PC2DAddOrRemoveCameraTargetMixerBehaviour>.Create (graph, inputCount);
    }
}
