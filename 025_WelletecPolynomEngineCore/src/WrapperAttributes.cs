using System;

namespace Welletec.Polynom.Engine.Core
{
    /// <summary>
    /// Delete rule of an association end, as the generated wrapper data interfaces declare it.
    /// </summary>
    public enum ReferentialConstraint
    {
        Cascade,
        Null,
        Ignore,
        Restrict
    }

    /// <summary>
    /// Display text of a generated entity, member or operation; readers of
    /// System.ComponentModel.DescriptionAttribute see it too.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class DescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        public DescriptionAttribute(string description) : base(description)
        {
        }
    }

    /// <summary>
    /// Marks a generated method as an operation the service exposes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ServiceOperationAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a generated data interface as a mixin its entities take in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class ContainerMixinAttribute : Attribute
    {
    }

    /// <summary>
    /// Whether the member's data type is shown with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ShowDataTypeAttribute : Attribute
    {
        public ShowDataTypeAttribute(bool show)
        {
            Show = show;
        }

        public bool Show { get; }
    }

    /// <summary>
    /// Marks a binary member whose value is uploaded from a file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UploadFileAttribute : Attribute
    {
    }

    /// <summary>
    /// An association end of a generated member: its multiplicity kind, the association (class)
    /// name, the opposite role, the delete rule, whether it is navigable and its order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AssociationInfoAttribute : Attribute
    {
        public AssociationInfoAttribute(int kind, string association, string oppositeRole, ReferentialConstraint constraint, bool navigable, uint order)
        {
            Kind = kind;
            Association = association;
            OppositeRole = oppositeRole;
            Constraint = constraint;
            Navigable = navigable;
            Order = order;
        }

        public int Kind { get; }
        public string Association { get; }
        public string OppositeRole { get; }
        public ReferentialConstraint Constraint { get; }
        public bool Navigable { get; }
        public uint Order { get; }
    }

    /// <summary>
    /// The far end of a many-to-many member: whether it is navigable and the opposite role.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EntityInfoAttribute : Attribute
    {
        public EntityInfoAttribute(bool navigable, string oppositeRole)
        {
            Navigable = navigable;
            OppositeRole = oppositeRole;
        }

        public bool Navigable { get; }
        public string OppositeRole { get; }
    }
}
