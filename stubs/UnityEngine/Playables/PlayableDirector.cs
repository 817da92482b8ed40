// Stand-in for UnityEngine.Playables.PlayableDirector: Play builds the graph of its asset (a
// timeline: each track's mixer, fed by its clips' playables) with the director as the table of the
// scene objects bound to the asset's exposed references, and starts it; then each frame its time
// moves on by the game's delta time and the graph processes the frame at that time. It plays on (no
// end, no wrap).
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public class PlayableDirector : MonoBehaviour, IExposedPropertyTable
    {
        private readonly Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();
        private Playable root;
        private bool playing;

        [field: SerializeField] public PlayableAsset playableAsset { get; set; }

        public PlayableGraph playableGraph { get; private set; }

        public double time { get; set; }

        public void Play()
        {
            playableGraph = PlayableGraph.Create();
            playableGraph.SetResolver(this);
            root = playableAsset.CreatePlayable(playableGraph, gameObject);
            root.SetTime(time);
            playableGraph.Play();
            playing = true;
        }

        private void Update()
        {
            if (!playing) return;
            time += Time.deltaTime;
            root.SetTime(time);
            playableGraph.Evaluate();
        }

        public void SetReferenceValue(PropertyName id, Object value) => references[id] = value;

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = references.TryGetValue(id, out Object value);
            return value;
        }
    }
}
