// Stand-in for UnityEngine inspector/serialization attributes and the imported-only namespaces
// (UnityEngine.Serialization, UnityEngine.Assertions, UnityEngine.Playables, UnityEngine.Timeline).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        /// <summary>
        /// Unity keeps the text in the attribute's header field; here the argument is dropped.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        /// <summary>
        /// Unity keeps the value in the attribute's height field; here the argument is dropped.
        /// </summary>
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>
        /// Unity keeps the text in the attribute's tooltip field; here the argument is dropped.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order) { }
    }

    // The engine adds each Type field's component before the one carrying this attribute.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type first, second;
        public RequireComponent(Type required) { first = required; }
        public RequireComponent(Type required, Type required2) { first = required; second = required2; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

// Namespaces the game only imports: a marker type each, so the usings compile.
namespace UnityEngine.Serialization
{
    internal static class ImportedOnly { }
}

namespace UnityEngine.Assertions
{
    internal static class ImportedOnly { }
}

namespace UnityEngine.Playables
{
    internal static class ImportedOnly { }
}

namespace UnityEngine.Timeline
{
    internal static class ImportedOnly { }
}
