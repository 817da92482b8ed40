// Stand-in for UnityEngine.Shader: a name and its list of properties; Shader.PropertyToID gives
// stable ids. No shader runs.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private readonly List<(string name, ShaderPropertyType type)> properties = new List<(string, ShaderPropertyType)>();

        /// <summary>A shader with these properties, as an asset would hold it. // host side</summary>
        public Shader(string name, params (string name, ShaderPropertyType type)[] properties)
        {
            this.name = name;
            this.properties.AddRange(properties);
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        /// <summary>A value for every shader; no shader reads it here.</summary>
        public static void SetGlobalFloat(int nameID, float value) { }

        public int GetPropertyCount() => properties.Count;
        public string GetPropertyName(int propertyIndex) => properties[propertyIndex].name;
        public int GetPropertyNameId(int propertyIndex) => PropertyToID(properties[propertyIndex].name);
        public ShaderPropertyType GetPropertyType(int propertyIndex) => properties[propertyIndex].type;
    }
}
