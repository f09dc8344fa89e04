// Stand-in for the Unity engine's social platform namespace: src/ imports it and uses nothing from it.
namespace UnityEngine.SocialPlatforms.Impl
{
    internal static class SocialPlatformsNamespaceStandIn
    {
    }
}
