/*
 * Runs an asynchronous operation that sets the default measure unit for all values of a contract
 * property source. Create resolves and validates the source from the request's first parameter,
 * converts it to its wrapper and returns the new operation's data. The base class drives the work
 * through two overrides. GetItemsToProcess supplies the source's progress publishers for measure
 * unit changes. ExecuteOverride performs the change, through the concept logger when the source is
 * also a concept property source and directly otherwise.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations;

using System.Collections.Generic;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;


internal class SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperationImpl : AsyncOperationWithProcessingItemsImpl
{
    /// <summary>
    /// The wrapper-side source, stored as given by Create.
    /// </summary>
    private readonly IContractPropertySource _contractPropertySource;
    
    public SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperationImpl(ObjectManager objectManager,
        IContractPropertySource contractPropertySource)
        : base(objectManager, Meta.SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperation, false)
    {
        _contractPropertySource = contractPropertySource;
    }
    
    /// <summary>
    /// The items the base class works through are the source's own measure unit progress
    /// publishers.
    /// </summary>
    protected override IList<IPublisher> GetItemsToProcess()
    {
        return _contractPropertySource.GetChangingMeasureUnitProgressPublishers();
    }

    protected override void ExecuteOverride()
    {
        // A local function lets the same change either be passed to the logger as a delegate or
        // called directly.
        void Action(IContractPropertySource contractPropertySource)
        {
            contractPropertySource.SetDefaultMeasureUnitForAllValues();
        }

        // Only concept property sources go through the logger, which receives the action together
        // with the source; any other source is changed with no logging call.
        if (_contractPropertySource is IConceptPropertySource contractPropertySource)
            ObjectManager.EventLoggersSource.ConceptLogger.LogConceptPropertySourceSettingDefaultMeasureUnitForAllValues(Action, contractPropertySource);
        else 
            Action(_contractPropertySource);
    }
    
    /// <summary>
    /// Создает асинхронную операцию.
    /// </summary>
    /// <param name="sessionData">Данные сессии.</param>
    /// <param name="objectData">Данные объекта операции.</param>
    /// <param name="operationImpl">Реализация операции.</param>
    public static void Create(SessionData sessionData, ApiObjectData objectData,
        SyncOverAsyncOperationImpl operationImpl)
    {
        ApiObjectData thisObjectData = (ApiObjectData)objectData.Parameters[0];
        ObjectManager objectManager = sessionData.ObjectManager;

        var implContractPropertySource = 
            objectManager.GetObjectImpl<ContractPropertySourceImpl>(thisObjectData);
        
        // The source is validated before the operation is built.
        implContractPropertySource.EnsureValid("Источник свойства контракта");
        
        var contractPropertySource = implContractPropertySource.ContractPropertySource;
        // The API source is converted to its wrapper interface, which the constructor stores.
        var operation = new SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperationImpl(objectManager, contractPropertySource.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource>());
        
        operationImpl.ReturnResult(operation.GetData());
    }
}
