/*
 * Classifier applied to model elements. It lists the ElementKinds it applies to, a single settable
 * super-stereotype with AllSuperStereotypes alongside, and its sub-stereotypes. Its attributes are
 * looked up by name through the indexer. Attributes are created with an optional Guid id and with
 * a type given either as a ClassifierType or as an ITypeClassifier, or with no type argument.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

using Welletec.Polynom.Engine.Metamodel.Enums;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IStereotype : IClassifier
{
   IPureCollection<ElementKind> ElementKinds { get; }

   IStereotype SuperStereotype { get; set; }

   IElementCollection<IStereotype> AllSuperStereotypes { get; }

   IElementCollection<IStereotype> SubStereotypes { get; }

   IElementCollection<IStereotypeAttribute> Attributes { get; }

   IElementCollection<IStereotypeAttribute> AllAttributes { get; }

   IStereotypeAttribute this[string name] { get; }

   void AddElementKind(ElementKind kind);

   void RemoveElementKind(ElementKind kind);

   IStereotypeAttribute CreateAttribute(Guid id, string name, ClassifierType type);

   IStereotypeAttribute CreateAttribute(Guid id, string name);

   IStereotypeAttribute CreateAttribute(string name, ClassifierType type);

   IStereotypeAttribute CreateAttribute(string name);

   IStereotypeAttribute CreateAttribute(Guid id, string name, ITypeClassifier typeClassifier);

   IStereotypeAttribute CreateAttribute(string name, ITypeClassifier typeClassifier);

   void DeleteAttribute(IStereotypeAttribute stereotypeAttribute);
}
