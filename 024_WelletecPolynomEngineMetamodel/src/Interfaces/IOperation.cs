/*
 * Operation of a behavioured classifier with static, abstract and virtual flags, a visibility, and
 * a parameter list whose members carry a direction. It links to the operation it redefines and to
 * those that redefine it. CompareSignature compares it with another operation.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IOperation : IRedefinableElement
{
   bool IsStatic { get; set; }

   bool IsAbstract { get; set; }

   bool IsVirtual { get; set; }

   VisibilityKind Visibility { get; set; }

   IElementCollection<IParameter> Parameters { get; }

   IElementCollection<IParameter> AllParameters { get; }

   IParameter ReturnParameter { get; }

   IBehavioredClassifier Owner { get; }

   IOperation RedefinedOperation { get; set; }

   IElementCollection<IOperation> RedefiningOperations { get; }

   IParameter CreateParameter(string name, DirectionKind direction);

   IParameter CreateParameter(Guid id, string name, DirectionKind direction);

   void DeleteParameter(IParameter parameter);

   bool CompareSignature(IOperation operation);
}
