// Stand-in for Odin Inspector (Sirenix.OdinInspector): editor-only attributes; nothing reads them, so they keep no arguments.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Only Info exists here; Odin's enum also has None, Warning and Error.
    /// </summary>
    public enum InfoMessageType { Info }

    /// <summary>
    /// Only Centered exists here; Odin's enum also has Left, Right and Split.
    /// </summary>
    public enum TitleAlignments { Centered }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        /// <summary>
        /// Like the other constructors in this file, it drops its arguments, where Odin keeps them
        /// on the attribute for its inspector drawers to read.
        /// </summary>
        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false, float order = 0) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public HorizontalGroupAttribute(string group) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string name = null) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string memberName) { }
        public ShowIfAttribute(string memberName, object optionalValue) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string memberName, object optionalValue, bool animate) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class EnableIfAttribute : Attribute
    {
        public EnableIfAttribute(string memberName, object optionalValue) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class DisableIfAttribute : Attribute
    {
        public DisableIfAttribute(string memberName) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title, string subtitle, TitleAlignments titleAlignment, bool horizontalLine, bool bold) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class IndentAttribute : Attribute
    {
        public IndentAttribute(int indentLevel) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool ShowIndexLabels;
        public string ListElementLabelName;
    }

    [AttributeUsage(AttributeTargets.All)]
    public class EnumToggleButtonsAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string memberName) { }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class FolderPathAttribute : Attribute { }
}
