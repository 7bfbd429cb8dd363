/*
 * Represents a model that is itself the root package. It keeps a flat Guid index of its elements,
 * a list of used models (dependencies), a message list, and a modified flag derived from the
 * manager's undo counter. The constructor links every model except the system model to the system
 * model. UseModel refuses cycles and applies changes through commands. The RemoveAll… methods
 * first act on this model, then recurse into every open model that lists it directly in
 * UsedModels. Load clears and times the loader, and Save resets the modified flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Undo;
namespace Welletec.Polynom.Engine.Metamodel.Classes
{
  /// <summary>Метамодель.</summary>
  internal class Model : Package, IModel
  {
    #region Fields

    /// <summary>
    /// Supplies UndoCount for IsModified, the UndoRedo flag toggled by Close, the open Models used
    /// for propagation, and CloseModel for Delete.
    /// </summary>
    private readonly ModelManager _modelManager;
    /// <summary>
    /// Flat index of elements keyed by Guid, filled only through AddElement/RemoveElement;
    /// GetModelElement, CollectActuallyUsedModels and RemoveAllClassifierInstances read it.
    /// </summary>
    private readonly ElementCollection<IModelElement> _elements;
    private readonly ElementCollection<IModel> _usedModels;
    public readonly EventedProperty<bool> EvpIsModified;
    /// <summary>
    /// Manager UndoCount captured the last time IsModified was set to false; IsModified is true
    /// while the live counter differs from it.
    /// </summary>
    private int _undoCount;
    /// <summary>
    /// Filled by CreateMessage; emptied by ClearMessages and at the start of Load.
    /// </summary>
    private readonly PureCollection<IModelMessage> _messages;
    #endregion

    #region Constructors

    /// <summary>Конструктор.</summary>
    /// <param name="modelManager">Менеджер метамоделей.</param>
    /// <param name="id">Идентификатор.</param>
    /// <param name="name">Название.</param>
    public Model(ModelManager modelManager, Guid id, string name)
      : base(null, id, name, ElementKind.Model)
    {
      EvpIsModified = new EventedProperty<bool>(this, "IsModified");
      _modelManager = modelManager;
      // The base receives a null owner, so the model reference is set to this instance explicitly.
      EvpModel.SetValue(this);
      _elements = new ElementCollection<IModelElement>(this, true);
      _usedModels = new ElementCollection<IModel>(this, true) { ExternalEventsEnabled = true };
      // 14200 - системная модель нельзя делать зависимой от других моделей.
      if (id != SysModel.SysModelGuid && modelManager.SysModel != null)
      {
        // The SysModel null check lets a model be built while the manager has no system model yet.
        // This add goes straight into the collection, bypassing the command path that UseModel
        // uses.
        _usedModels.Add(modelManager.SysModel.Model);
      }
      _messages = new PureCollection<IModelMessage>(null);
    }
    #endregion Constructors

    #region IModel

    /// <summary>Менеджер метамоделей.</summary>
    public IModelManager ModelManager { get { return _modelManager; } }

    /// <summary>Сообщения.</summary>
    public IPureCollection<IModelMessage> Messages { get { return _messages; } }

    /// <summary>Используемые модели (свойство действует только для не собственных моделей).</summary>
    public IElementCollection<IModel> UsedModels { get { return _usedModels; } }

    /// <summary>Фактически используемые модели.</summary>
    public IElementCollection<IModel> ActuallyUsedModels
    {
      get
      {
        // A fresh collection is built on every read. Passing this model as the filter excludes
        // stereotypes defined in this model itself.
        var result = new ElementCollection<IModel>(null, true);
        CollectActuallyUsedModels(this, ref result);
        return result;
      }
    }

    /// <summary>Все используемые модели.</summary>
    public IElementCollection<IModel> AllUsedModels
    {
      get
      {
        // Computes the transitive closure on every access, so each read walks the whole dependency
        // graph; UseModel reads it twice.
        var result = new ElementCollection<IModel>(null, true);
        CollectUsedModels(ref result);
        return result;
      }
    }

    /// <summary>Признак изменения.</summary>
    public new bool IsModified
    {
      get { return EvpIsModified.Value; }
      set
      {
        // Only clearing the flag moves the baseline. Setting true just recomputes from the
        // counters, so with no undo steps since the baseline the result stays false.
        if (!value)
        {
          _undoCount = _modelManager.UndoCount;
        }
        // Example: baseline 5, manager count 7 gives true; Save sets false, the baseline becomes
        // 7, and the result is false.
        EvpIsModified.SetValueAndRaise(_undoCount != _modelManager.UndoCount);
      }
    }

    protected override void CollectActuallyUsedModels(IModel model, ref ElementCollection<IModel> usedModels)
    {
      // The base collects from the package contents. The loop then adds the owning model of every
      // applied stereotype on any indexed element, except stereotypes owned by the filter model.
      // This uses the two-argument ref overload, not the public AddUsedModel.
      base.CollectActuallyUsedModels(model, ref usedModels);
      foreach (var element in _elements)
      {
        foreach (var stereotype in element.AppliedStereotypes.Where(stereotype => !ReferenceEquals(stereotype.Model, model)))
        {
          AddUsedModel(stereotype.Model, ref usedModels);
        }
      }
    }

    private void CollectUsedModels(ref ElementCollection<IModel> collection)
    {
      // Depth-first: used models are expanded before the direct ones are appended, so deeper
      // dependencies come first. Example: A uses Sys and B, B uses Sys, so B adds Sys, then A adds
      // B, giving [Sys, B]. There is no visited set, so this terminates only while the graph has
      // no cycle, which is the condition UseModel checks.
      foreach (var usedModel in _usedModels.OfType<Model>())
      {
        usedModel.CollectUsedModels(ref collection);
      }

      // C# forbids capturing a ref parameter in a lambda, hence the local copy.
      var result = collection;
      foreach (var usedModel in _usedModels.Where(usedModel => !result.Contains(usedModel)))
      {
        collection.Add(usedModel);
      }
    }

    /// <summary>Удалить.</summary>
    public override void Delete()
    {
      // Removal from the manager is delegated instead of detaching from a parent package.
      _modelManager.CloseModel(this);
    }

    /// <summary>Очистить сообщения.</summary>
    public void ClearMessages()
    {
      _messages.Clear();
    }

    /// <summary>Создать сообщение.</summary>
    /// <param name="type">Тип сообщения.</param>
    /// <param name="message">Сообщение.</param>
    /// <param name="modelElement">Элемент модели, который связан с сообщением.</param>
    public IModelMessage CreateMessage(ModelMessageType type, string message, IModelElement modelElement)
    {
      var result = new ModelMessage(type, message, modelElement);
      _messages.Add(result);
      return result;
    }

    /// <summary>Загрузить модель.</summary>
    /// <param name="loader">Загрузчик модели.</param>
    public void Load(IModelLoader loader)
    {
      if (loader == null)
      {
        // Thrown before anything is cleared, so a null loader leaves the current contents and
        // messages intact.
        throw new InvalidArgument("loader");
      }
      Clear();
      ClearMessages();
      // Messages the loader creates stay, and the timing message (model name and elapsed
      // milliseconds) is appended after them.
      var beginTime = DateTime.UtcNow;
      loader.Load(this);
      var endTime = DateTime.UtcNow;
      CreateMessage(ModelMessageType.Info, string.Format(InfoStrings.ModelLoadTime, Name, (endTime - beginTime).TotalMilliseconds), this);
    }

    /// <summary>Сохранить модель.</summary>
    /// <param name="saver">Сохранятель модели.</param>
    /// <returns>Путь к файлу.</returns>
    public string Save(IModelSaver saver)
    {
      if (saver == null)
      {
        throw new InvalidArgument("saver");
      }
      // The modified flag is reset only after the saver returns; if it throws, the flag keeps its
      // value.
      var result = saver.Save(this);
      IsModified = false;
      return result;
    }

    /// <summary>Получить элемент модели.</summary>
    /// <param name="id">Идентификатор.</param>
    public IModelElement GetModelElement(Guid id)
    {
      // Looks up only elements registered through AddElement.
      return _elements[id];
    }

    /// <summary>Задать идентификатор.</summary>
    /// <param name="id">Новый идентификатор.</param>
    public void SetId(Guid id)
    {
      Id = id;
    }

    /// <summary>Добавить элемент.</summary>
    /// <param name="element">Элемент.</param>
    public void AddElement(IModelElement element)
    {
      _elements.Add(element);
    }

    /// <summary>Удалить элемент.</summary>
    /// <param name="element">Элемент.</param>
    public void RemoveElement(IModelElement element)
    {
      _elements.Remove(element);
    }

    /// <summary>Создать литеральное значение.</summary>
    /// <param name="type">Тип.</param>
    /// <param name="literalValue">Строковое представление значения.</param>
    /// <returns>Литеральное значение.</returns>
    public ILiteralValue CreateLiteralValue(ClassifierType type, string literalValue)
    {
      // Non-primitive types are rejected outside the try, so they report InvalidLiteralType rather
      // than InvalidLiteralValue.
      if (!type.IsPrimitiveAttr())
      {
        throw new InvalidArgument(ErrorStrings.InvalidLiteralType);
      }

      // Any failure inside the try, including a FromString parse error, is replaced by
      // InvalidArgument with InvalidLiteralValue, and the original exception is dropped.
      try
      {
        ILiteralValue result = null;

        switch (type)
        {
          case ClassifierType.String:
            result = new StringLiteral(Model);
            break;
          case ClassifierType.Integer:
            result = new IntegerLiteral(Model);
            break;
          case ClassifierType.Long:
            result = new LongLiteral(Model);
            break;
          case ClassifierType.Double:
            result = new RealLiteral(Model);
            break;
          case ClassifierType.Boolean:
            result = new BooleanLiteral(Model);
            break;
          case ClassifierType.DateTime:
            result = new DateTimeLiteral(Model);
            break;
          case ClassifierType.Binary:
            result = new BinaryLiteral(Model);
            break;
          case ClassifierType.Image:
            result = new ImageLiteral(Model);
            break;
          case ClassifierType.Rtf:
            result = new RtfLiteral(Model);
            break;
          case ClassifierType.Guid:
            result = new GuidLiteral(Model);
            break;
          // Unknown is treated as a string literal.
          case ClassifierType.Unknown:
            result = new StringLiteral(Model);
            break;
        }

        // A primitive type with no case leaves result null; throwing here routes it to the catch
        // like a bad value.
        if (result == null)
        {
          throw new Exception();
        }

        result.FromString(literalValue);
        return result;
      }
      catch (Exception)
      {
        throw new InvalidArgument(ErrorStrings.InvalidLiteralValue);
      }
    }

    /// <summary>Создать целочисленное литеральное значение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Целочисленное литеральное значение.</returns>
    public IIntegerLiteral CreateIntegerLiteral(int value)
    {
      // The typed factories set Value directly without parsing; only the string and Guid variants
      // validate their input.
      return new IntegerLiteral(Model) { Value = value };
    }

    /// <summary>Создать длинное целочисленное литеральное значение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Длинное целочисленное литеральное значение.</returns>
    public ILongLiteral CreateLongLiteral(long value)
    {
      return new LongLiteral(Model) { Value = value };
    }

    /// <summary>Создать литеральное значение с плавающей точкой.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Литеральное значение с плавающей точкой.</returns>
    public IRealLiteral CreateRealLiteral(double value)
    {
      return new RealLiteral(Model) { Value = value };
    }

    /// <summary>Создать литеральное строковое значение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Строковое литеральное значение.</returns>
    public IStringLiteral CreateStringLiteral(string value)
    {
      if (value == null)
      {
        // Only null is rejected; an empty string is accepted.
        throw new InvalidArgument("value");
      }
      return new StringLiteral(Model) { Value = value };
    }

    /// <summary>Создать литеральное Guid значение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Литеральное Guid значение.</returns>
    public IGuidLiteral CreateGuidLiteral(Guid value)
    {
      // Guid.Empty is refused as a value.
      if (value == Guid.Empty)
      {
        throw new InvalidArgument("value");
      }
      return new GuidLiteral(Model) { Value = value };
    }

    /// <summary>Создать логическое литеральное значение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Литеральное логическое значение.</returns>
    public IBooleanLiteral CreateBooleanLiteral(bool value)
    {
      return new BooleanLiteral(Model) { Value = value };
    }

    /// <summary>Создать литеральное DateTime значение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Литеральное DateTime значение.</returns>
    public IDateTimeLiteral CreateDateTimeLiteral(DateTime value)
    {
      return new DateTimeLiteral(Model) { Value = value };
    }

    /// <summary>Создать литеральное бинарное значение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Литеральное бинарное значение.</returns>
    public IBinaryLiteral CreateBinaryLiteral(byte[] value)
    {
      // The byte array and string variants below pass the value through without checks.
      return new BinaryLiteral(Model) { Value = value };
    }

    /// <summary>Создать литеральное значение-изображение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Литеральное значение-изображение.</returns>
    public IImageLiteral CreateImageLiteral(byte[] value)
    {
      return new ImageLiteral(Model) { Value = value };
    }

    /// <summary>Создать литеральное Rtf значение.</summary>
    /// <param name="value">Значение.</param>
    /// <returns>Литеральное Rtf значение.</returns>
    public IRtfLiteral CreateRtfLiteral(string value)
    {
      return new RtfLiteral(Model) { Value = value };
    }

    /// <summary>Создать значение-экземпляр.</summary>
    /// <param name="instance">Экземпляр.</param>
    /// <returns>Значение-экземпляр.</returns>
    public IInstanceValue CreateInstanceValue(IInstanceSpecification instance)
    {
      return new InstanceValue(Model) { Instance = instance };
    }

    /// <summary>Добавить используемую модель.</summary>
    /// <param name="model">Модель.</param>
    /// <param name="index">Индекс.</param>
    public void AddUsedModel(IModel model, int index = -1)
    {
      // Changes the collection directly, with no cycle check and no command; UseModel/UnuseModel
      // are the checked, command-based routes.
      _usedModels.AddElement(model, index);
    }

    /// <summary>Удалить используемую модель.</summary>
    /// <param name="model">Модель.</param>
    public int RemoveUsedModel(IModel model)
    {
      return _usedModels.RemoveElement(model);
    }

    /// <summary>Использовать модель.</summary>
    /// <param name="model">Модель.</param>
    public void UseModel(IModel model)
    {
      if (model == null)
      {
        throw new InvalidArgument("model");
      }
      // Rejects the dependency when the target is this model or already depends, directly or
      // transitively, on this model, because adding it would form a cycle of used models.
      if (ReferenceEquals(model, this) || model.AllUsedModels.Contains(this))
      {
        throw new InvalidOperation(ErrorStrings.InvalidUsedModel);
      }
      // Also covers models reached only transitively. Example: A uses B and B uses C, so
      // A.UseModel(C) returns without adding C directly.
      if (AllUsedModels.Contains(model))
      {
        return;
      }

      // The change is wrapped in a command object and executed through ExecuteCommand rather than
      // by editing _usedModels here.
      ExecuteCommand(new AddUsedModelCommand(this, model, -1));
    }

    /// <summary>Не использовать модель.</summary>
    /// <param name="model">Модель.</param>
    public void UnuseModel(IModel model)
    {
      // Unlike UseModel, there is no null, self or membership check here.
      ExecuteCommand(new RemoveUsedModelCommand(this, model));
    }

    public void Close()
    {
      // Name listeners are dropped first. The clearing below then runs with the manager's UndoRedo
      // flag off, and the finally restores the previous value even if a step throws.
      EvpName.UnsubscribeAll();
      var undoRedo = _modelManager.UndoRedo;
      _modelManager.UndoRedo = false;
      try
      {
        // Очистка ссылок, чтобы метамодель без ссылок была собрана сборщиком мусора.
        foreach (var @class in AllClasses)
        {
          // Unrealize shrinks SuperInterfaces, so the loop keeps taking index 0 until the list is
          // empty instead of using foreach over a changing list.
          while (@class.SuperInterfaces.Count != 0)
          {
            @class.Unrealize(@class.SuperInterfaces[0]);
          }

          foreach (var attribute in @class.Attributes)
          {
            attribute.RedefinedAttribute = null;
          }

          foreach (var operation in @class.Operations)
          {
            operation.RedefinedOperation = null;
          }
        }

        // Interface operations can also redefine others, so their links are cleared as well.
        foreach (var operation in AllInterfaces.SelectMany(item => item.Operations))
        {
          operation.RedefinedOperation = null;
        }

        foreach (var association in AllAssociations)
        {
          association.SuperAssociation = null;
        }
      }
      finally
      {
        _modelManager.UndoRedo = undoRedo;
      }
    }

    public void RemoveAllTypeClassifier(ITypeClassifier classifier)
    {
      // The removal spreads down through dependents. Example: with A using Sys and B using A, Sys
      // clears itself, then A, then B. A dependent reachable by two paths is processed twice, and
      // Cast throws if a matching model is not a Model.
      RemoveTypeClassifier(classifier);
      foreach (var model in _modelManager.Models.Where(item => item.UsedModels.Contains(this)).Cast<Model>())
      {
        model.RemoveAllTypeClassifier(classifier);
      }
    }

    public void RemoveAllClassifierInstances(IClassifier classifier)
    {
      RemoveClassifierInstances(classifier);
      // Stereotypes are also applied to indexed elements, so their applications are removed there
      // too.
      if (classifier is IStereotype)
      {
        foreach (var modelElement in _elements)
        {
          // ToList snapshots the matches because RemoveStereotype alters AppliedStereotypes during
          // the loop.
          foreach (var stereotype in modelElement.AppliedStereotypes.Where(item => ReferenceEquals(item.Classifier, classifier)).ToList())
          {
            modelElement.RemoveStereotype(stereotype);
          }
        }
      }

      foreach (var model in _modelManager.Models.Where(item => item.UsedModels.Contains(this)).Cast<Model>())
      {
        model.RemoveAllClassifierInstances(classifier);
      }
    }

    public void RemoveAllInstanceValues(IInstanceSpecification instanceSpecification)
    {
      // Propagates to dependents the same way as RemoveAllTypeClassifier.
      RemoveInstanceValues(instanceSpecification);
      foreach (var model in _modelManager.Models.Where(item => item.UsedModels.Contains(this)).Cast<Model>())
      {
        model.RemoveAllInstanceValues(instanceSpecification);
      }
    }

    public override IElementCollection<IInstanceSpecification> GetInstances(IClassifier classifier)
    {
      // The cast requires the base to return an ElementCollection. Instances from each direct used
      // model are appended, and those models in turn include their own used models. The lazy
      // Contains check also sees items added earlier in this loop, so duplicates across used
      // models are skipped.
      var result = (ElementCollection<IInstanceSpecification>)base.GetInstances(classifier);
      foreach (var subItem in _usedModels.Select(usedModel => usedModel.GetInstances(classifier)).SelectMany(subCollection => subCollection.Where(instanceSpecification => !result.Contains(instanceSpecification))))
      {
        result.Add(subItem);
      }
      return result;
    }

    public override IElementCollection<IInstanceSpecification> GetAllInstances(IClassifier classifier)
    {
      // Same merge as GetInstances, built on GetAllInstances at every level.
      var result = (ElementCollection<IInstanceSpecification>)base.GetAllInstances(classifier);
      foreach (var subItem in _usedModels.Select(usedModel => usedModel.GetAllInstances(classifier)).SelectMany(subCollection => subCollection.Where(instanceSpecification => !result.Contains(instanceSpecification))))
      {
        result.Add(subItem);
      }
      return result;
    }
    #endregion IModel
  }
}
