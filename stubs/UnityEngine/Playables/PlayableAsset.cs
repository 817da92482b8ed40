// Stand-in for UnityEngine.Playables.PlayableAsset: an asset that builds its playables into a graph.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
