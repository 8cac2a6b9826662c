// Stand-in for the Cysharp.Threading.Tasks namespace (stubs/, not its maker's code): the scripts only
// `using` it, so it is an empty namespace; the placeholder class only makes the namespace exist.
namespace Cysharp.Threading.Tasks
{
    internal static class NamespaceMarker
    {
    }
}
