/*
 * Package that owns nested packages, classes, associations, interfaces, enumerations, instances
 * and stereotypes, with Create and Delete methods for each kind. Each kind has a plain collection
 * and, except instances, an All collection as a separate view. Creation takes a name and a
 * visibility, with an optional leading Guid id.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IPackage : IPackageableElement
{
   IElementCollection<IPackage> Packages { get; }

   IElementCollection<IClass> Classes { get; }

   IElementCollection<IAssociation> Associations { get; }

   IElementCollection<IInterface> Interfaces { get; }

   IElementCollection<IEnumeration> Enumerations { get; }

   IElementCollection<IInstanceSpecification> Instances { get; }

   IElementCollection<IStereotype> Stereotypes { get; }

   IElementCollection<IAssociation> AllAssociations { get; }

   IElementCollection<IClass> AllClasses { get; }

   IElementCollection<IEnumeration> AllEnumerations { get; }

   IElementCollection<IInterface> AllInterfaces { get; }

   IElementCollection<IPackage> AllPackages { get; }

   IElementCollection<IStereotype> AllStereotypes { get; }

   IPackage CreatePackage(string name, VisibilityKind visibility);

   IPackage CreatePackage(Guid id, string name, VisibilityKind visibility);

   IClass CreateClass(string name, VisibilityKind visibility);

   IClass CreateClass(Guid id, string name, VisibilityKind visibility);

   IAssociation CreateAssociation(string name, VisibilityKind visibility);

   IAssociation CreateAssociation(Guid id, string name, VisibilityKind visibility);

   IInterface CreateInterface(string name, VisibilityKind visibility);

   IInterface CreateInterface(Guid id, string name, VisibilityKind visibility);

   IEnumeration CreateEnumeration(string name, VisibilityKind visibility);

   IEnumeration CreateEnumeration(Guid id, string name, VisibilityKind visibility);

   /// <summary>
   /// Instances are created from a classifier rather than from a name and visibility, again with an
   /// optional Guid id.
   /// </summary>
   IInstanceSpecification CreateInstance(IClassifier classifier);

   IInstanceSpecification CreateInstance(Guid id, IClassifier classifier);

   void DeletePackage(IPackage package);

   void DeleteClass(IClass cls);

   /// <summary>
   /// Clear is the one bulk removal here; each Delete method takes a single element.
   /// </summary>
   void Clear();

   void DeleteAssociation(IAssociation association);

   void DeleteInterface(IInterface intf);

   void DeleteEnumeration(IEnumeration enumeration);

   void DeleteInstance(IInstanceSpecification instanceSpecification);

   /// <summary>
   /// Stereotypes follow the same creation pattern as the other kinds, with the optional Guid id
   /// placed before name and visibility.
   /// </summary>
   IStereotype CreateStereotype(Guid id, string name, VisibilityKind visibility);

   IStereotype CreateStereotype(string name, VisibilityKind visibility);
   void DeleteStereotype(IStereotype stereotype);

   IClass GetClass(string name);

   /// <summary>
   /// GetInstances and GetAllInstances select instances by classifier and return the same
   /// collection type as the member lists.
   /// </summary>
   IElementCollection<IInstanceSpecification> GetInstances(IClassifier classifier);

   IElementCollection<IInstanceSpecification> GetAllInstances(IClassifier classifier);
}
