// Stand-in for the namespace Learun.Util.Common, which the project's files import but whose types they don't call.
namespace Learun.Util.Common
{
    internal static class NamespaceMarker
    {
    }
}
