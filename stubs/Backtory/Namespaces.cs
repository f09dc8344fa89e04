// Stand-in for the Backtory backend SDK: namespaces that src/ imports but takes nothing from.
namespace Backtory.SDK
{
    internal static class SdkNamespace
    {
    }
}

namespace Backtory.SDK.User
{
    internal static class UserNamespace
    {
    }
}

namespace Backtory.UI
{
    internal static class UiNamespace
    {
    }
}
