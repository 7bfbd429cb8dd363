/*
 * Top-level package that owns a model's elements, its messages and its links to other models. It
 * is filled through an IModelLoader and written through an IModelSaver, which returns the result
 * as a string. The Create methods build value specifications: one typed method for each literal
 * kind, plus an instance reference.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IModel : IPackage
{
   IElementCollection<IModel> UsedModels { get; }

   IElementCollection<IModel> ActuallyUsedModels { get; }

   IElementCollection<IModel> AllUsedModels { get; }

   bool IsModified { get; set; }

   IModelManager ModelManager { get; }

   IPureCollection<IModelMessage> Messages { get; }

   void ClearMessages();

   IModelMessage CreateMessage(ModelMessageType type, string message, IModelElement modelElement);

   void Load(IModelLoader loader);

   void SetId(Guid id);

   string Save(IModelSaver saver);

   IModelElement GetModelElement(Guid id);

   /// <summary>
   /// Builds a literal of the given classifier type from its text form, the untyped counterpart of
   /// the typed Create methods below.
   /// </summary>
   ILiteralValue CreateLiteralValue(ClassifierType type, string literalValue);

   IIntegerLiteral CreateIntegerLiteral(int value);

   ILongLiteral CreateLongLiteral(long value);

   IRealLiteral CreateRealLiteral(double value);

   IStringLiteral CreateStringLiteral(string value);

   IGuidLiteral CreateGuidLiteral(Guid value);

   IBooleanLiteral CreateBooleanLiteral(bool value);

   IDateTimeLiteral CreateDateTimeLiteral(DateTime value);

   IBinaryLiteral CreateBinaryLiteral(byte[] value);

   IImageLiteral CreateImageLiteral(byte[] value);

   IRtfLiteral CreateRtfLiteral(string value);

   IInstanceValue CreateInstanceValue(IInstanceSpecification instance);

   void UseModel(IModel model);

   void UnuseModel(IModel model);
}
