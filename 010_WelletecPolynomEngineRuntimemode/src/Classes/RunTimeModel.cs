/*
 * Describes a runtime schema as a package that registers itself with the factory under its Id and
 * keeps its namespace. It also keeps lists of the models it uses directly and of all the models it
 * uses. Create fills the used-model lists before running the package build, obtaining each used
 * model through the manager. AllUsedModels is flattened by appending each used model followed by
 * that model's own AllUsedModels. A model reachable by two paths therefore appears once per path.
 */
using Welletec.Polynom.Engine.Metamodel.Extensions;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;
using System.Reflection;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Класс информации о схеме времени исполнения.
    /// </summary>
    internal class RunTimeModel : RunTimePackage, IRunTimeModel
    {

        #region Fileds
        private readonly string _nameSpace;
        private readonly List<IRunTimeModel> _usedModels = [];
        private readonly List<IRunTimeModel> _allUsedModels = [];
        #endregion

        #region ctor

        /// <summary>
        /// Создает новый экземпляр схемы времени исполнения.
        /// </summary>
        /// <param name="model">Схема времени исполнения, в которой определена данная схема.</param>
        /// <param name="source">Схемный объект метамодели.</param>
        public RunTimeModel(IRunTimeModel? model, IModel source) : base(model, source)
        {
            RunTimeModelManagerFactory.SetRunTimeModel(Id, this);
            _nameSpace = source.GetNameSpace();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Explicit interface properties with no value until they are assigned from outside.
        /// </summary>
        MethodInfo IRunTimeModel.DeployMethod { get; set; }

        MethodInfo IRunTimeModel.OpenObjectSpaceMethod { get; set; }

        string IRunTimeModel.NameSpace => _nameSpace;

        public IList<IRunTimeModel> UsedModels => _usedModels;

        public IList<IRunTimeModel> AllUsedModels => _allUsedModels;

        #endregion

        #region Methods
        /// <summary>
        /// Used models are resolved before the package content is built.
        /// </summary>
        internal void Create(RunTimeModelManager manager, IModel source)
        {
            FillUsedModels(manager, source);
            base.Create(manager, source);
        }
        private void FillUsedModels(RunTimeModelManager manager, IModel source)
        {
            foreach (var sourceItem in source.UsedModels)
            {
                // The ensured model's AllUsedModels is read right after this, so if A uses B and B
                // uses C, A gets Used [B] and All [B, C].
                manager.EnsureModel(sourceItem, out var item);
                _usedModels.Add(item);
                _allUsedModels.Add(item);
                _allUsedModels.AddRange(item.AllUsedModels);
            }
        }
        #endregion
    }
}
