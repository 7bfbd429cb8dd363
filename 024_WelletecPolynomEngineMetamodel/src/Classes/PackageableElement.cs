/*
 * Base for elements owned by a package. Visibility is kept in an evented property, so assignments
 * go through the element's undo commands and events, and Owner is narrowed to IPackage.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    [Smobj("em7bd", "PackageableElement")]
    abstract class PackageableElement : ModelElement, IPackageableElement
    {
        public readonly EventedProperty<VisibilityKind> EvpVisibility;

        protected PackageableElement(IModel model, Guid id, String name, ElementKind kind)
            : base(model, id, name, kind)
        {
            this.EvpVisibility = new EventedProperty<VisibilityKind>(this, "Visibility");
        }

        [Smprop("emE1Z", "Visibility")]
        public virtual VisibilityKind Visibility
        {
            get { return this.EvpVisibility.Value; }
            set { this.EvpVisibility.Value = value; }
        }

        [Smprop("emsjJ", "Owner")]
        public new IPackage Owner
        {
            // A non-null owner that is not an IPackage throws on this cast.
            get { return (IPackage)base.Owner; }
            set { base.Owner = value; }
        }
    }
}
