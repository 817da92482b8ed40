// Stand-in for UnityEngine.Playables.PlayableGraph: the playables that a director builds from its
// asset, connected output to input, and the table that resolves their exposed references. Play tells
// every behaviour that the graph starts; Evaluate processes a frame on each playable that feeds a
// root (a timeline's track mixers).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Playables
{
    public struct PlayableGraph
    {
        private sealed class Data
        {
            internal readonly List<Playable.Node> nodes = new List<Playable.Node>();
            internal IExposedPropertyTable resolver;
        }

        private Data data;

        public static PlayableGraph Create() => new PlayableGraph { data = new Data() };

        public IExposedPropertyTable GetResolver() => data.resolver;

        public void SetResolver(IExposedPropertyTable resolver) => data.resolver = resolver;

        /// <summary>The index-th playable that feeds no other.</summary>
        public Playable GetRootPlayable(int index) => new Playable(data.nodes.Where(n => !n.hasOutput).ElementAt(index));

        public void Play()
        {
            foreach (Playable.Node node in data.nodes.ToList()) node.behaviour?.OnGraphStart(new Playable(node));
        }

        public void Evaluate()
        {
            foreach (Playable.Node root in data.nodes.Where(n => !n.hasOutput).ToList())
                foreach (Playable input in root.inputs)
                    input.node?.behaviour?.ProcessFrame(input, new FrameData(), null);
        }

        internal Playable Add(PlayableBehaviour behaviour, int inputCount)
        {
            var node = new Playable.Node { graph = this, behaviour = behaviour, inputs = new Playable[inputCount] };
            data.nodes.Add(node);
            return new Playable(node);
        }

        /// <summary>Feeds the source into the destination's input port.</summary>
        internal void Connect(Playable source, Playable destination, int destinationInputPort)
        {
            destination.node.inputs[destinationInputPort] = source;
            source.node.hasOutput = true;
        }
    }
}
