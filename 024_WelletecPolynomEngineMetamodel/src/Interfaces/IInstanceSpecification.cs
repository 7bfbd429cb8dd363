/*
 * Instance of a classifier holding slots that pair properties with values. Values are read by
 * property or by name, and slots are created with an optional property and value and removed with
 * DeleteSlot.
 */
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IInstanceSpecification : IPackageableElement
{
   IClassifier Classifier { get; set; }

   IPureCollection<ISlot> Slots { get; }

   IValueSpecification this[IProperty property] { get; }

   IValueSpecification this[string name] { get; }

   ISlot CreateSlot();

   ISlot CreateSlot(IProperty property);

   ISlot CreateSlot(IProperty property, IValueSpecification valueSpecification);

   void DeleteSlot(ISlot slot);
}
