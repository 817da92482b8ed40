// Stand-in for UnityEngine.SceneManagement.LoadSceneMode: a load replaces the scene or adds to it.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
