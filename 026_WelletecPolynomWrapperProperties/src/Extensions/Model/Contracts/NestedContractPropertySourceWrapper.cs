/*
 * Presents a nested contract property source as a formula target: contract, link state and display
 * name are read from the nested item, while role formula appointers are ensured, read and removed
 * on the wrapper's own data record. The nested and containing items are recreated through the
 * properties registry's factory from data on every access.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts
{
    public class NestedContractPropertySourceWrapper : ModelObject, INestedContractPropertySourceWrapper
    {
        private readonly IPropertiesModelRegistry _registry;

        public NestedContractPropertySourceWrapper(INestedContractPropertySourceWrapperData data, IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public new INestedContractPropertySourceWrapperData Data => (INestedContractPropertySourceWrapperData)base.Data;
        public IContract Contract => NestedItem.Contract;
        public bool IsLinked => NestedItem.IsLinked;

        public string DisplayName => NestedItem.DisplayName;
        
        /// <summary>
        /// Not cached; each access asks the factory to create the model object from the data
        /// record.
        /// </summary>
        public IContractPropertySource NestedItem => (IContractPropertySource)_registry.ModelObjectsFactory.Create(Data.NestedItem);

        public IContractPropertySource ContainingItem => (IContractPropertySource)_registry.ModelObjectsFactory.Create(Data.ContainingItem);
        

        /// <summary>
        /// Explicit interface implementation returning the typed data record as formula target
        /// qualifier data.
        /// </summary>
        IFormulaTargetQualifierData IFormulaTargetQualifier.Data => Data;

        /// <summary>
        /// Adding delegates to the nested item, while the role appointer methods below operate on
        /// this wrapper's data.
        /// </summary>
        public IAppointedFormula AddAppointedFormula(IFormulaAppointer formulaAppointer, IFormula formula) =>
            NestedItem.AddAppointedFormula(formulaAppointer, formula);

        /// <summary>
        /// A null appointer passes null data to the data record, which decides the outcome.
        /// </summary>
        public IAppointedFormula EnsureRoleFormulaAppointer(IFormulaAppointer obj)
        {
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(Data.EnsureRoleFormulaAppointer(obj?.Data));
        }

        public IAppointedFormula GetRoleFormulaAppointer(IFormulaAppointer obj)
        {
            return _registry.FormulasPackageRegistry.ModelObjectsFactory.CreateAppointedFormula(Data.GetRoleFormulaAppointer(obj?.Data));
        }

        public bool RemoveRoleFormulaAppointer(IFormulaAppointer obj) => Data.RemoveRoleFormulaAppointer(obj?.Data);

        /// <summary>
        /// Same as GetRoleFormulaAppointer, exposed under the formula target name.
        /// </summary>
        public IAppointedFormula GetAppointedFormula(IFormulaAppointer formulaAppointer) => GetRoleFormulaAppointer(formulaAppointer);
    }
}
