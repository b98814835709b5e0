// Stand-in for outside libraries that src/ only names in `using` directives: one placeholder type each, as a namespace with no type is not visible to another assembly.
namespace Google.ProtocolBuffers
{
    internal static class ProtocolBuffersPlaceholder
    {
    }
}

namespace BaiduVoice
{
    internal static class BaiduVoicePlaceholder
    {
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    internal static class CrossPlatformInputPlaceholder
    {
    }
}

namespace UnityStandardAssets.ImageEffects
{
    internal static class ImageEffectsPlaceholder
    {
    }
}

namespace VRStandardAssets.Common
{
    internal static class VRStandardAssetsCommonPlaceholder
    {
    }
}
