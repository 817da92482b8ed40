// Stand-in for UnityEngine.ExposedReference<T>: an asset's reference to a scene object, by the name
// under which a table (the graph's resolver, the director) holds it.
namespace UnityEngine
{
    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;

        /// <summary>The object the table holds under the name; null when it holds none.</summary>
        public T Resolve(IExposedPropertyTable resolver) => resolver?.GetReferenceValue(exposedName, out _) as T;
    }
}
