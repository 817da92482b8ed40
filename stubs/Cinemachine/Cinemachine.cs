// Stand-in for the Cinemachine package's namespace, which the scripts' usings name; its types come
// with the scripts that call them.
namespace Cinemachine { }
