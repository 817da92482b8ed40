// Stand-in for UnityEngine.IExposedPropertyTable: a table of the scene objects that exposed
// references name (a PlayableDirector's bindings).
namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);

        Object GetReferenceValue(PropertyName id, out bool idValid);
    }
}
