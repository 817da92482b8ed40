// Stand-in for UnityEngine.Animator, a plain holder: it keeps its parameters, its layers' weights and
// its speed; no clips run, so a layer's current state has no clip and a length of 0, and stays where
// Play put it (the host plays a state at the point its clip would have reached).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        /// <summary>What the animator does while unseen (kept; no clips run here).</summary>
        [field: SerializeField] public AnimatorCullingMode cullingMode { get; set; }

        /// <summary>How fast its clips play (kept; no clips run here).</summary>
        public float speed { get; set; } = 1f;

        /// <summary>Playback mode holds the state machine; with no clips running, nothing changes.</summary>
        public void StartPlayback() { }

        public void StopPlayback() { }

        /// <summary>A stable hash of the name (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => parameters[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => Get<int>(id);
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => parameters[id] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => Get<bool>(StringToHash(name));
        public bool GetBool(int id) => Get<bool>(id);

        /// <summary>Sets the trigger; it stays set until a transition would consume it.</summary>
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => parameters[id] = true;

        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        /// <summary>The layer's weight: the base layer's is 1, the others' 0 until set.</summary>
        public float GetLayerWeight(int layerIndex) =>
            layerWeights.TryGetValue(layerIndex, out float weight) ? weight : layerIndex == 0 ? 1f : 0f;

        /// <summary>Makes the state the layer's current one (layer -1: the base layer), at that point
        /// of its clip.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) =>
            states[System.Math.Max(layer, 0)] = new AnimatorStateInfo(StringToHash(stateName), normalizedTime);

        /// <summary>The layer's current state: no clip plays here, so its length is 0.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            states.TryGetValue(layerIndex, out AnimatorStateInfo state) ? state : new AnimatorStateInfo();

        private T Get<T>(int id) => parameters.TryGetValue(id, out object value) && value is T typed ? typed : default;
    }
}
