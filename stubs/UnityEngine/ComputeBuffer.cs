// Stand-in for UnityEngine.ComputeBuffer: a buffer of count elements of stride bytes, kept in
// memory; SetData and GetData copy in and out of it.
using System;

namespace UnityEngine
{
    public sealed class ComputeBuffer : IDisposable
    {
        private Array data;

        public ComputeBuffer(int count, int stride)
        {
            this.count = count;
            this.stride = stride;
        }

        public int count { get; }

        public int stride { get; }

        public void SetData(Array source) => data = (Array)source.Clone();

        public void GetData(Array destination)
        {
            if (data != null) Array.Copy(data, destination, Math.Min(data.Length, destination.Length));
        }

        public void Dispose() => data = null;
    }
}
