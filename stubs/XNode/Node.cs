// Stand-in for xNode (XNode, not served by NuGet here): the game's scripts import XNode and XNode.Node
// (with `using static`) but use nothing from them, so Node is an empty node base class.
using UnityEngine;

namespace XNode
{
    public abstract class Node : ScriptableObject { }
}
