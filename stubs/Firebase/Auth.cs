// Stand-in for the Firebase and Firebase.Auth namespaces (stubs/, not its maker's code): the scripts only
// `using` them, so they are empty namespaces; the placeholder classes only make the namespaces exist.
namespace Firebase
{
    internal static class NamespaceMarker
    {
    }
}

namespace Firebase.Auth
{
    internal static class NamespaceMarker
    {
    }
}
