// Stand-in for vInspector (VInspector, not served by NuGet here): the inspector attribute the game's scripts use.
// It only groups fields in the editor's inspector.
using System;

namespace VInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutAttribute : Attribute
    {
        public FoldoutAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
