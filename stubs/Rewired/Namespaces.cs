// Stand-in for the namespaces of Rewired that the scripts' usings name and that hold nothing the
// scripts use: its components'.
namespace Rewired.Components { }
