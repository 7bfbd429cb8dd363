/*
 * Owns the set of loaded models, the system model, and the undo/redo history for every change made
 * through ExecuteCommand. Executed commands go onto the undo stack, or into the innermost open
 * GroupCommand while a group is open. A closed group is either pushed into its parent group or, at
 * the outermost level, onto the undo stack. Models come from an IModelSource through
 * XmlModelLoader, with recording switched off during loading. When autoloading, a combined hash of
 * all source models is computed into HashGuid. The _inProgress flag blocks new commands and groups
 * while Undo or Redo is running.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Metamodel.Collections;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Undo;
using Welletec.Polynom.Engine.Metamodel.Resources;
using Welletec.Polynom.Engine.Metamodel.Xml;
using ModelInfo = Welletec.Polynom.Engine.Metamodel.Xml.ModelInfo;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    internal class ModelManager : IModelManager
    {
        private const string FullClassNameDelimiter = ".";

        /// <summary>
        /// Top of each stack is the most recent command. Redo entries are discarded whenever a new
        /// command or an outermost group is recorded.
        /// </summary>
        private readonly Stack<IUndoRedoCommand> _undoCommands = new Stack<IUndoRedoCommand>();
        private readonly Stack<IUndoRedoCommand> _redoCommands = new Stack<IUndoRedoCommand>();
        /// <summary>
        /// Nested open groups; the top is the group currently receiving commands.
        /// </summary>
        private readonly Stack<GroupCommand> _groupCommands = new Stack<GroupCommand>();
        private readonly ElementCollection<IModel> _models;
        private readonly IModelSource _modelSource;
        private readonly SysModel _sysModel;
        
        /// <summary>
        /// True only while a command's Undo or Redo runs; EnsureNotInProgress throws during that
        /// time.
        /// </summary>
        private bool _inProgress;
        
        public IElementCollection<IModel> Models
        {
            get { return _models; }
        }

        /// <summary>
        /// Builds a new collection on every call from the global primitive types whose key passes
        /// IsPrimitiveAttr.
        /// </summary>
        public IElementCollection<ITypeClassifier> PrimitiveAttributeTypes
        {
            // Classifier types are needed to attributes for sure
            get
            {
                var ec = new ElementCollection<ITypeClassifier>(null, true);
                foreach (var pair in GlobalData.PrimitiveDataTypes.Where(pair => pair.Key.IsPrimitiveAttr()))
                {
                    ec.Add(pair.Value);
                }
                return ec;
            }
        }

        /// <summary>
        /// Same as PrimitiveAttributeTypes, but filters with IsPrimitiveParam.
        /// </summary>
        public IElementCollection<ITypeClassifier> PrimitiveParameterTypes
        {
            // Classifier types are needed to parameters for sure
            get
            {
                var ec = new ElementCollection<ITypeClassifier>(null, true);
                foreach (var pair in GlobalData.PrimitiveDataTypes.Where(pair => pair.Key.IsPrimitiveParam()))
                {
                    ec.Add(pair.Value);
                }
                return ec;
            }
        }

        public ISysModel SysModel => _sysModel;

        public bool UndoRedo { get; set; }

        /// <summary>
        /// The getter uses Stack.Peek, so it throws when no group is open. Setting a GroupCommand
        /// opens a nested group; this is ignored when UndoRedo is off or the value is not a
        /// GroupCommand. Setting null closes the innermost group. An empty group is dropped. An
        /// outermost group clears redo and goes onto the undo stack. A nested group is pushed into
        /// its parent.
        /// </summary>
        public IUndoRedoCommand UndoGroupCommand
        {
            get { return _groupCommands.Peek(); }
            set
            {
                if (value != null)
                {
                    if (!UndoRedo || !(value is GroupCommand))
                    {
                        return;
                    }
                    _groupCommands.Push((GroupCommand)value);
                }
                else
                {
                    if (!IsUndoGroup)
                    {
                        return;
                    }
                    GroupCommand endedGroup = _groupCommands.Pop();
                    if (endedGroup.Count == 0)
                    {
                        return;
                    }
                    if (_groupCommands.Count == 0)
                    {
                        _redoCommands.Clear();
                        _undoCommands.Push(endedGroup);
                    }
                    else
                    {
                        _groupCommands.Peek().Push(endedGroup);
                    }
                    // Runs only for non-empty groups, after the group has been placed.
                    endedGroup.UpdateModified();
                }
            }
        }

        public bool IsUndoGroup => _groupCommands.Count > 0;

        /// <summary>
        /// Undo and redo are unavailable while any group is open, so a half-built group is never
        /// undone.
        /// </summary>
        public bool CanUndo => UndoRedo && !IsUndoGroup && _undoCommands.Count > 0;

        public bool CanRedo => UndoRedo && !IsUndoGroup && _redoCommands.Count > 0;

        /// <summary>
        /// Stays Guid.Empty unless the constructor autoloads all models.
        /// </summary>
        public Guid HashGuid { get; }

        public int UndoCount => _undoCommands.Count;

        #region Constructors

        /// <summary>
        /// Opens the source at once. When autoloading, each model's data is hashed with MD5 into a
        /// Guid keyed by model name; Dictionary.Add throws on a duplicate name. The per-model Guids
        /// are then written in name order and hashed again, so HashGuid depends on the data and
        /// names but not on the order the source lists them.
        /// </summary>
        public ModelManager(IModelSource modelSource, bool autoloadAllModels)
        {
            _modelSource = modelSource;
            _modelSource.Open();

            _models = new ElementCollection<IModel>(null, true) {ExternalEventsEnabled = true};

            _sysModel = new SysModel(this);
            UndoRedo = true;

            if (autoloadAllModels)
            {
                var dict = new Dictionary<string, Guid>();
                // Loads all models
                foreach (ModelInfo item in _modelSource.GetModelInfos())
                {
                    dict.Add(item.Name, FastMd5.CalculateToGuid(item.Data));
                    LoadModel(item.Id);
                }

                // Calculates Guid from loaded models
                using (var ms = new MemoryStream())
                {
                    foreach (var pair in dict.OrderBy(t => t.Key))
                    {
                        ms.WriteBytes(pair.Value.ToByteArray());
                    }
                    HashGuid = FastMd5.CalculateToGuid(ms.ToArray());
                }
            }
        }

        #endregion

        private Model AppendModel(Model model)
        {
            if (model == null)
            {
                throw new InvalidArgument("model");
            }
            _models.Add(model);
            return model;
        }

        public void Undo()
        {
            if (!CanUndo)
            {
                return;
            }
            // The command moves to the redo stack in the finally block, so it moves even when its
            // Undo throws.
            IUndoRedoCommand cmd = _undoCommands.Pop();
            _inProgress = true;
            try
            {
                cmd.Undo();
            }
            finally
            {
                _inProgress = false;
                _redoCommands.Push(cmd);
            }
        }

        public void Redo()
        {
            if (!CanRedo)
            {
                return;
            }
            IUndoRedoCommand cmd = _redoCommands.Pop();
            // Moved to the undo stack before Redo runs; _inProgress stops the command from
            // recording new commands on the way.
            _undoCommands.Push(cmd);
            _inProgress = true;
            try
            {
                cmd.Redo();
            }
            finally
            {
                _inProgress = false;
            }
        }

        /// <summary>
        /// Opening or closing a group while Undo or Redo is running throws.
        /// </summary>
        public void BeginUndoGroup()
        {
            EnsureNotInProgress();
            UndoGroupCommand = new GroupCommand();
        }

        public void EndUndoGroup()
        {
            EnsureNotInProgress();
            UndoGroupCommand = null;
        }

        private void EnsureNotInProgress()
        {
            if (UndoRedo && _inProgress)
            {
                throw new InvalidOperation("Запуск команды UndoRedo недопустим в данном контексте!" + "\n" +
                                           "Обратитесь к разработчику!!!");
            }
        }

        /// <summary>
        /// When UndoRedo is off, the command is applied but not recorded and redo history is kept.
        /// When it is on, redo history is cleared and the command is pushed either to the open
        /// group or to the undo stack before Redo applies it.
        /// </summary>
        public void ExecuteCommand(IUndoRedoCommand undoRedoCommand)
        {
            EnsureNotInProgress();
            if (UndoRedo)
            {
                // После внедрения команды Undo очищаем Redo
                _redoCommands.Clear();
            }
            if (UndoRedo)
            {
                if (IsUndoGroup)
                {
                    _groupCommands.Peek().Push(undoRedoCommand);
                }
                else
                {
                    _undoCommands.Push(undoRedoCommand);
                }
            }
            undoRedoCommand.Redo();
        }

        public IModel CreateModel(string name)
        {
            return AppendModel(new Model(this, Guid.NewGuid(), name));
        }

        public IModel CreateModel(Guid id, string name)
        {
            return AppendModel(new Model(this, id, name));
        }

        /// <summary>
        /// The model is created with the loader's id and a null name, so the loader is expected to
        /// supply the name. Recording is switched off during Load so the loaded content cannot be
        /// undone. The previous UndoRedo setting comes back even if Load throws. The model is
        /// marked unmodified and given an info message with the load time in milliseconds.
        /// </summary>
        public IModel LoadModel(IModelLoader loader)
        {
            if (loader == null)
            {
                throw new InvalidArgument("loader");
            }
            var m = new Model(this, loader.ModelInfo.Id, null);

            // Загрузка не должна попадать в список анду / редо.
            var redoRedoExists = UndoRedo; // Возвращает назад к исходному состоянию
            UndoRedo = false;
            try
            {
                DateTime start = DateTime.UtcNow;
                loader.Load(m);
                DateTime stop = DateTime.UtcNow;
                m.IsModified = false;
                m.CreateMessage(ModelMessageType.Info,
                                string.Format(InfoStrings.ModelLoadTime, m.Name, (stop - start).TotalMilliseconds),
                                m);
            }
            finally
            {
                UndoRedo = redoRedoExists;
            }

            return AppendModel(m);
        }

        /// <summary>
        /// An id that is already loaded returns the existing model without touching the source.
        /// Otherwise the XML is read and loaded, and the source is closed afterwards whether
        /// loading succeeds or fails.
        /// </summary>
        public IModel LoadModel(Guid id)
        {
            IModel actModel = _models[id];
            if (actModel != null)
            {
                return actModel;
            }

            if (_modelSource == null)
            {
                throw new InvalidOperation(string.Format(ErrorStrings.ModelNotFound, id));
            }
            try
            {
                var loader = new XmlModelLoader(_modelSource.GetModel(id));
                return LoadModel(loader);
            }
            finally
            {
                _modelSource.Close();
            }
        }

        /// <summary>
        /// Rejects the system model and any model still listed in another model's UsedModels, and
        /// only then removes it. Close runs with UndoRedo off. Both histories are cleared because
        /// the remaining commands may refer to the closed model. UndoRedo is true afterwards,
        /// whatever its value was before.
        /// </summary>
        public void CloseModel(IModel model)
        {
            if (model == null)
            {
                throw new InvalidArgument("model");
            }

            if (model == _sysModel.Model)
            {
                throw new InvalidOperation(ErrorStrings.CantDeleteSysModel);
            }

            foreach (IModel item in _models.Where(item => item != model))
            {
                if (item.UsedModels.Contains(model))
                {
                    throw new InvalidOperation(string.Format(ErrorStrings.ModelAlreadyUsed, item.Name, item.Id));
                }
            }
            if (!_models.Remove(model))
            {
                throw new InvalidOperation(ErrorStrings.ModelNotExists);
            }
            UndoRedo = false;
            try
            {
                ((Model)model).Close();
                _undoCommands.Clear();
                _redoCommands.Clear();
            }
            finally
            {
                UndoRedo = true;
            }
        }

        public void Clear()
        {
            _models.Clear();
        }

        public ITypeClassifier GetPrimitiveTypeClassifier(ClassifierType dataType)
        {
            return GlobalData.PrimitiveDataTypes[dataType];
        }

        public ITypeClassifier GetPrimitiveTypeClassifier(string typeName)
        {
            return GetPrimitiveTypeClassifier(GlobalData.GetClassifierType(typeName));
        }

        /// <summary>
        /// Searches models in collection order, skipping skipModel, and returns the first match or
        /// null.
        /// </summary>
        public IModelElement GetModelElement(Guid id, IModel skipModel)
        {
            return _models
                .Where(item => item != skipModel)
                .Select(model => model.GetModelElement(id))
                .FirstOrDefault(element => element != null);
        }

        /// <summary>
        /// Expects exactly "Model.Class". For example, "Sales.Order" finds class Order in the model
        /// named Sales, while "Order" or "A.B.C" throws. An unknown model name gives null.
        /// </summary>
        public IClass GetClass(string name)
        {
            if (name == null)
            {
                throw new InvalidArgument("name");
            }
            string[] names = name.Split(FullClassNameDelimiter.ToCharArray());
            if (names.Length != 2)
            {
                throw new InvalidOperation(string.Format(ErrorStrings.InvalidFullClassName, name));
            }

            return _models[names[0]]?.GetClass(names[1]);
        }

        public IList<ModelInfo> GetModelInfos()
        {
            return _modelSource.GetModelInfos();
        }

        public void SaveModel(Guid id, string xmlData)
        {
            _modelSource.SetModel(id, xmlData);
        }

        /// <summary>
        /// If makeModelClasses is true, each model without a class named "Model"+name gets a
        /// static, non-persistent class that reuses the model's own Id.
        /// </summary>
        public void Expand(bool makeModelClasses)
        {
            foreach (IModel item in Models)
            {
                if (makeModelClasses)
                {
                    string className = "Model" + item.Name;
                    if (!item.AllClasses.Contains(className))
                    {
                        IClass modelClass = item.CreateClass(item.Id, className, VisibilityKind.Public);
                        modelClass.IsPersistent = false;
                        modelClass.IsStatic = true;
                    }
                }
                // ToArray takes a snapshot of the distinct associations that have a Class before
                // any getter runs.
                foreach (IAssociation iAssociation
                    in item.AllAssociations.Where(t => t.Class != null).Distinct().ToArray())
                {
                    // The AutoA and AutoB values are read only so that their getters run; the
                    // results are discarded.
                    _ = iAssociation.AutoA;
                    _ = iAssociation.AutoB;
                }
            }
        }
    }
}
