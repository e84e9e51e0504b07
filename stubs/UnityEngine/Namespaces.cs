// Stand-in for the Unity namespaces the scripts name in their usings but take nothing from.
namespace UnityEngine.UI
{
    // A namespace exists in an assembly only through a type in it.
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class NamespaceMarker
    {
    }
}
