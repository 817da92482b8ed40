// Stand-in for UnityEngine.ComputeShader, a plain holder: it keeps the values and buffers set on
// it; Dispatch runs nothing, as there is no GPU, so a buffer reads back what was written to it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ComputeShader : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, ComputeBuffer> buffers = new Dictionary<string, ComputeBuffer>();

        public void SetFloat(string name, float value) => floats[name] = value;

        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) => buffers[name] = buffer;

        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ) { }

        /// <summary>The value last set under the name. // host side</summary>
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
    }
}
