/*
 * Presents a nested-contract property source wrapper as an API model object that can also serve as
 * a search-condition target qualifier. GetValue and ExecuteOperation first hand each request to
 * the base class, and only when it reports the index as unhandled do they match it against
 * formula-target metadata and then the wrapper's own metadata. Plain values are read straight from
 * the wrapper, while referenced model objects are converted to API data through the ObjectManager.
 * Formula operations take a formula appointer from parameter 0 and, for adding or checking, a
 * formula from parameter 1. SearchConditionTargetQualifier returns the same wrapper instance.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
    #region Класс квалификатора назначаемых объектов с привязкой к вложенному контракту, определяющему источник свойства.

    /// <summary>
    /// Класс квалификатора назначаемых объектов с привязкой к вложенному контракту, определяющему источник свойства.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    internal class NestedContractPropertySourceWrapperQualifierImpl : ModelObjectImpl,
                                                                      ISearchConditionTargetQualifierImpl
    {
        /// <summary>
        /// Обертка вложенного контракта, определяющего источник свойства.
        /// </summary>
        private readonly INestedContractPropertySourceWrapper _nestedContractPropertySourceWrapper;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="objectManager">Менеджер объектов модели данных.</param>
        /// <param name="nestedContractPropertySourceWrapper">Обертка вложенного контракта, определяющего источник свойства.</param>
        protected NestedContractPropertySourceWrapperQualifierImpl(ObjectManager objectManager, INestedContractPropertySourceWrapper nestedContractPropertySourceWrapper)
            : base(objectManager, Meta.Meta.NestedContractPropertySourceWrapper, nestedContractPropertySourceWrapper, true)
        {
            // The wrapper is also kept in a typed field, besides being passed to the base
            // constructor, so the getters and operations below can reach its formula-target and
            // nested-contract members.
            _nestedContractPropertySourceWrapper = nestedContractPropertySourceWrapper;
        }

        /// <inheritdoc />
        protected override bool GetValue(byte index, out object? value)
        {
            //Попытаться вызвать общий метод
            if (base.GetValue(index, out value))
                return true;
            //Реализовать какое свойство соответствует объекту
            if (Meta.Meta.IntfFormulaTarget.IsLinked.Match(index))
            {
                value = _nestedContractPropertySourceWrapper.IsLinked;
                return true;
            }

            if (Meta.Meta.IntfFormulaTarget.Contract.Match(index))
            {
                // Contract is a model object reference, so it goes through ObjectManager.GetData;
                // IsLinked and DisplayName are returned unchanged.
                value = ObjectManager.GetData(_nestedContractPropertySourceWrapper.Contract);
                return true;
            }

            if (Meta.Meta.IntfFormulaTarget.DisplayName.Match(index))
            {
                value = _nestedContractPropertySourceWrapper.DisplayName;
                return true;
            }

            // Indexes defined by the NestedContractPropertySourceWrapper metadata are tested only
            // after the formula-target ones, all against the same index value.
            if (Meta.Meta.NestedContractPropertySourceWrapper.ContainingItem.Match(index))
            {
                value = ObjectManager.GetData(_nestedContractPropertySourceWrapper.ContainingItem);
                return true;
            }

            if (Meta.Meta.NestedContractPropertySourceWrapper.NestedItem.Match(index))
            {
                value = ObjectManager.GetData(_nestedContractPropertySourceWrapper.NestedItem);
                return true;
            }

            // false tells the caller that neither the base class nor this class knows an attribute
            // with this index.
            return false;
        }

        /// <summary>
        /// Base-class operations take precedence; formula-target operations are tried only when the
        /// base reports the index as unhandled.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            //Попытаться вызвать общий метод
            if (base.ExecuteOperation(operationImpl, index))
                return true;
            if (Meta.Meta.IntfFormulaTarget.GetAppointedFormula.Match(index))
            {
                // Parameter 0 supplies the appointer in whose scope the formula appointed to this
                // wrapper is looked up.
                var formulaAppointerImpl = operationImpl.GetParamImpl<IFormulaAppointerImpl>(0);
                var result =
                    _nestedContractPropertySourceWrapper.GetAppointedFormula(formulaAppointerImpl.Appointer);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            if (Meta.Meta.IntfFormulaTarget.AddAppointedFormula.Match(index))
            {
                var formulaAppointerImpl = operationImpl.GetParamImpl<IFormulaAppointerImpl>(0);
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
                var eventLogger = ObjectManager.EventLoggersSource.FormulaAppointerLogger;
                // The local function adapts the appointer's AddAppointedFormula to the delegate
                // the logger expects, so the logger runs the real addition with the same three
                // values it records: this wrapper, the appointer and the formula.
                IAppointedFormula Func(IFormulaTargetQualifier conceptPropertySource, IFormulaAppointer formulaAppointer,
                    IFormula formula) =>
                    formulaAppointer.AddAppointedFormula(conceptPropertySource, formula);
                // With the null-conditional access, a missing formula implementation in parameter
                // 1 is passed on as a null formula rather than causing an exception here.
                var result = eventLogger.LogAddingAppointedFormula(Func,
                    _nestedContractPropertySourceWrapper, formulaAppointerImpl.Appointer, formulaImpl?.Formula);
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(result));
            }

            if (Meta.Meta.IntfFormulaTarget.CanAddAppointedFormula.Match(index))
            {
                var formulaAppointerImpl = operationImpl.GetParamImpl<IFormulaAppointerImpl>(0);
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
                // Unlike the add operation, this check calls the appointer directly and does not
                // go through the event logger.
                var result = formulaAppointerImpl.Appointer.CanAddAppointedFormula(_nestedContractPropertySourceWrapper,
                    formulaImpl?.Formula);
                return operationImpl.ReturnResult(result);
            }

            // false means the index names none of the operations handled here, so the caller can
            // report it as unsupported or try elsewhere.
            return false;
        }

        /// <inheritdoc />
        public ISearchConditionTargetQualifier SearchConditionTargetQualifier => _nestedContractPropertySourceWrapper;
    }
    #endregion
}
