// Stand-in for UniTask (Cysharp.Threading.Tasks, not served by NuGet here): the scripts only import the namespace.
namespace Cysharp.Threading.Tasks
{
    internal static class NamespacePlaceholder
    {
    }
}
