/*
 * Holder of the open models, the system model and the primitive types for attributes and
 * parameters. Models are created by name with an optional Guid, loaded from a loader or by id,
 * closed, saved as text by id, or cleared. Primitive type classifiers are found by ClassifierType
 * or by type name. It also carries the undo and redo state together with the Undo and Redo calls.
 */
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Metamodel.Interfaces;

public interface IModelManager
{
   IElementCollection<IModel> Models { get; }

   IElementCollection<ITypeClassifier> PrimitiveAttributeTypes { get; }

   IElementCollection<ITypeClassifier> PrimitiveParameterTypes { get; }

   ISysModel SysModel { get; }

   bool UndoRedo { get; set; }

   bool IsUndoGroup { get; }

   bool CanUndo { get; }

   bool CanRedo { get; }

   Guid HashGuid { get; }

   void Undo();

   void Redo();

   IModel CreateModel(string name);

   IModel CreateModel(Guid id, string name);

   IModel LoadModel(IModelLoader loader);

   IModel LoadModel(Guid id);

   void CloseModel(IModel model);

   void Clear();

   ITypeClassifier GetPrimitiveTypeClassifier(ClassifierType dataType);

   ITypeClassifier GetPrimitiveTypeClassifier(string typeName);

   IModelElement GetModelElement(Guid id, IModel skipModel);

   IClass GetClass(string name);

   IList<ModelInfo> GetModelInfos();

   void SaveModel(Guid id, string xmlData);

   void Expand(bool makeModelClasses);
}
