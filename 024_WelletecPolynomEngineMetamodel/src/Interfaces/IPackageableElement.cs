/*
 * Element that can sit in a package, with a visibility and an owner narrowed to IPackage by hiding
 * IElement.Owner.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IPackageableElement : IModelElement
{
   VisibilityKind Visibility { get; set; }

   new IPackage Owner { get; }
}
