// Stand-ins for plug-in namespaces that src imports without using a member: VoxelBusters.Utility, DestSDKUtils, SDK.
namespace VoxelBusters.Utility
{
    public static class VoxelBustersUtilityPlaceholder
    {
    }
}

namespace DestSDKUtils
{
    public static class DestSDKUtilsPlaceholder
    {
    }
}

namespace SDK
{
    public static class SDKPlaceholder
    {
    }
}
