// Stand-in for UnityEngine.Material: a shader and the values set on it, kept by property id.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Set values are kept by property id. A getter that finds a value of another type than it
    /// wants gives default here: GetVector after SetColor is one such case. Unity instead reads a
    /// color property as a vector.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name ?? "";
        }

        /// <summary>A copy of the material with its values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source.values) values[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }

        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => values[nameID] = value;
        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;

        public float GetFloat(int nameID) => Get<float>(nameID);
        public int GetInt(string name) => (int)Get<float>(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => Get<Color>(nameID);
        public Vector4 GetVector(string name) => Get<Vector4>(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID) => Get<Vector4>(nameID);
        public Texture GetTexture(int nameID) => Get<Texture>(nameID);

        private T Get<T>(int nameID) => values.TryGetValue(nameID, out object value) && value is T typed ? typed : default;
    }
}
