// Stand-in for the namespaces of Unity's modules and packages that the scripts' usings name and
// that hold nothing the scripts use: assertions, the universal render pipeline's and
// post-processing's.
namespace UnityEngine.Assertions { }
namespace UnityEngine.Rendering.Universal { }
namespace UnityEngine.Rendering.PostProcessing { }
