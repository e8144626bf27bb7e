// Stand-in for More Effective Coroutines (namespace MEC, not served by NuGet here): the scripts only import the namespace.
namespace MEC
{
    internal static class NamespacePlaceholder
    {
    }
}
