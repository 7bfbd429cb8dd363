using System;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// How a property is offered to the model editor.
    /// </summary>
    public enum PropertyUsage
    {
        Show,
    }

    /// <summary>
    /// Marks a metamodel class with its editor key and display name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SmobjAttribute : Attribute
    {
        public SmobjAttribute(string key, string name)
        {
            Key = key;
            Name = name;
        }

        public string Key { get; }

        public string Name { get; }
    }

    /// <summary>
    /// Marks a metamodel property with its editor key and name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class SmpropAttribute : Attribute
    {
        public SmpropAttribute(string key, string name)
        {
            Key = key;
            Name = name;
        }

        public string Key { get; }

        public string Name { get; }
    }

    /// <summary>
    /// Marks a member as an editor command: its key, optional name and group, or the usages of the
    /// property it edits.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = true)]
    public sealed class SmcommandAttribute : Attribute
    {
        public SmcommandAttribute(string key)
            : this(key, null, null) { }

        public SmcommandAttribute(string key, string name)
            : this(key, name, null) { }

        public SmcommandAttribute(string key, string name, string group)
        {
            Key = key;
            Name = name;
            Group = group;
        }

        public SmcommandAttribute(string key, PropertyUsage[] usages)
            : this(key, null, null)
        {
            Usages = usages;
        }

        public string Key { get; }

        public string Name { get; }

        public string Group { get; }

        public PropertyUsage[] Usages { get; } = [];

        public bool IsGenerated { get; set; } = true;
    }
}
