// Stand-in for UnityEngine.Playables.Playable: a handle on a node of a PlayableGraph, which holds its
// behaviour (if it has one), its inputs and its local time.
namespace UnityEngine.Playables
{
    public struct Playable
    {
        internal sealed class Node
        {
            internal PlayableGraph graph;
            internal PlayableBehaviour behaviour;
            internal Playable[] inputs;
            internal bool hasOutput;
            internal double time;
        }

        internal readonly Node node;

        internal Playable(Node node) => this.node = node;

        /// <summary>A playable with no behaviour and that many inputs, empty until connected.</summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => graph.Add(null, inputCount);

        public int GetInputCount() => node.inputs.Length;

        public Playable GetInput(int inputPort) => node.inputs[inputPort];

        public PlayableGraph GetGraph() => node.graph;

        public double GetTime() => node.time;

        public void SetTime(double value) => node.time = value;
    }
}
