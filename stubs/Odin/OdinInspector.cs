// Stand-in for Odin Inspector (Sirenix.OdinInspector, not served by NuGet here): the inspector attributes and the
// serialized base class the game's scripts use. The attributes only shape the editor's inspector.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab) { TabName = tab; }
        public string TabName { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group) { GroupName = group; }
        public string GroupName { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) { Condition = condition; }
        public string Condition { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string action) { Action = action; }
        public string Action { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    // Odin serializes what Unity cannot (dictionaries, interfaces); here it is a plain ScriptableObject.
    public abstract class SerializedScriptableObject : ScriptableObject { }
}
