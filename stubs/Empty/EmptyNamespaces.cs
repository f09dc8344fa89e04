// Stand-in for libraries that src/ imports but uses nothing from (tweening, push notification JSON,
// notification samples, the PlayFab client): one internal type each, so that the namespaces exist.
namespace DG.Tweening
{
    internal static class TweeningNamespaceStandIn
    {
    }
}

namespace OneSignalPush.MiniJSON
{
    internal static class MiniJsonNamespaceStandIn
    {
    }
}

namespace NotificationSamples
{
    internal static class NotificationSamplesNamespaceStandIn
    {
    }
}

namespace PlayFab
{
    internal static class PlayFabNamespaceStandIn
    {
    }
}

namespace PlayFab.ClientModels
{
    internal static class ClientModelsNamespaceStandIn
    {
    }
}
