// Stand-in for engine namespaces that src/ only names in `using` directives (UnityEngine.Networking, Video, EventSystems): one placeholder type each, as a namespace with no type is not visible to another assembly.
namespace UnityEngine.Networking
{
    internal static class NetworkingPlaceholder
    {
    }
}

namespace UnityEngine.Video
{
    internal static class VideoPlaceholder
    {
    }
}

namespace UnityEngine.EventSystems
{
    internal static class EventSystemsPlaceholder
    {
    }
}
