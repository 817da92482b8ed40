// Stand-in for UnityEngine.Playables.ScriptPlayable<T>: a playable run by a PlayableBehaviour of type
// T, new or a copy of a template.
namespace UnityEngine.Playables
{
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private readonly Playable playable;

        private ScriptPlayable(Playable playable) => this.playable = playable;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) =>
            new ScriptPlayable<T>(graph.Add(new T(), inputCount));

        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0) =>
            new ScriptPlayable<T>(graph.Add(template.Clone(), inputCount));

        public T GetBehaviour() => (T)playable.node.behaviour;

        public static implicit operator Playable(ScriptPlayable<T> playable) => playable.playable;

        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T>(playable);
    }
}
