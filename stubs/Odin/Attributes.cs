// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): markers for the editor's inspector with
// no behaviour of their own. The host finds [Button] methods by reflection to press them as the editor would.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Odin's Button attribute also accepts a label and a button size; this one takes no arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public string Condition;

        public ShowIfAttribute(string condition) => Condition = condition;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class HideIfAttribute : Attribute
    {
        public string Condition;

        public HideIfAttribute(string condition) => Condition = condition;
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideReferenceObjectPickerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DrawWithUnityAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreviewFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class BoxGroupAttribute : Attribute
    {
        public string GroupName;

        public BoxGroupAttribute(string group) => GroupName = group;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class InfoBoxAttribute : Attribute
    {
        public string Message;

        public InfoBoxAttribute(string message) => Message = message;
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class OnValueChangedAttribute : Attribute
    {
        public string MethodName;

        public OnValueChangedAttribute(string methodName) => MethodName = methodName;
    }

    /// <summary>
    /// Odin's version carries many other list options; this stub keeps only AlwaysAddDefaultValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class ListDrawerSettingsAttribute : Attribute
    {
        public bool AlwaysAddDefaultValue { get; set; }
    }
}
