// Stand-in for UnityEngine.PropertyName: the name of an exposed property, compared by its text.
namespace UnityEngine
{
    public struct PropertyName
    {
        private readonly string name;

        public PropertyName(string name) => this.name = name;

        public static implicit operator PropertyName(string name) => new PropertyName(name);
    }
}
