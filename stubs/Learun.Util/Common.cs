// Stand-in for the namespace Learun.Util.Common, which the project's files import: the framework members that they
// call are in Learun.Util here (Str); this marker only keeps the namespace in the assembly.
namespace Learun.Util.Common
{
    internal static class NamespaceMarker
    {
    }
}
