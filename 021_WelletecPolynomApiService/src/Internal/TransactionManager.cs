/*
 * Wraps the model's transaction manager, reached through the object manager's object space, so API
 * callers can start, pre-commit, commit and roll back transactions. Each of these steps runs under
 * one lock, and logging goes through the transaction logger. `Open` must run first: it fetches the
 * logger and subscribes to `BeforeLastCommit`. Before the last commit, that handler stamps
 * automatic properties and serial numbers on the modified objects. Commit, pre-commit and rollback
 * first check that the caller's identifier matches the active transaction. `Dispose` clears the
 * model manager and removes the subscription.
 */
namespace Welletec.Polynom.Api.Service.Internal
{
    using Welletec.Polynom.Api.Service.Implementations.Objects;
    using Welletec.Polynom.Api.Service.Internal.EventLog;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    using ModelTransactionManager = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions.TransactionManager;
    internal class TransactionManager : IDisposable
    {
        /// <summary>
        /// Guards every public operation; `CommitTransaction` and the others call
        /// `CheckActiveTransaction` while already holding it, which works because C# `lock` is
        /// reentrant on the same thread.
        /// </summary>
        private readonly object _syncObj = new();
        /// <summary>
        /// Stays null until `Open` runs, and the `!` uses in start, commit and rollback rely on
        /// that call having happened.
        /// </summary>
        private TransactionLogger? _transactionLogger;
        private readonly ObjectManager _objectManager;
        private bool _disposed;

        public TransactionManager(ObjectManager objectManager)
        {
            _objectManager = objectManager;
        }

        /// <summary>
        /// Re-evaluated on each access, calling `EnsureWrappersData` every time; yields null when
        /// the object manager has no object space.
        /// </summary>
        private ModelTransactionManager? Manager => _objectManager.ObjectSpace?.EnsureWrappersData(_objectManager.PropertiesModelRegistry).TransactionManager;

        public void Open()
        {
            lock (_syncObj)
            {
                _transactionLogger = _objectManager.EventLoggersSource.TransactionLogger;
                Manager!.BeforeLastCommit += OnBeforeCommitLastTransaction;
            }
        }

        public TransactionImpl StartTransaction()
        {
            lock (_syncObj)
            {
                // Starts a model transaction, wraps it in a `TransactionSource`, has the factory
                // build an `ITransaction` from it, and registers the result under the empty API
                // identifier.
                var res = _objectManager.EnsureObjectImpl<TransactionImpl>(ApiObjectIdentifier.Empty, ((Welletec.Polynom.Wrapper.FullMdm.Registries.FullMdmFactory)_objectManager.FullMdmFactory).Create(
                    new Welletec.Polynom.Wrapper.FullMdm.Registries.TransactionSource((Welletec.Polynom.Wrapper.FullMdm.Registries.FullMdmRegistry)_objectManager.FullMdmRegistry, Manager!.StartTransaction()), typeof(ITransaction)));
                // Logged only after creation succeeds, so a start that throws leaves no beginning
                // entry.
                _transactionLogger!.LogTransactionBeginning();
                return res;
            }
        }

        /// <summary>
        /// Throws `FaultException` when there is no active transaction, or when the active one,
        /// mapped through `ObjectIdMapper`, has a different API identifier than the caller passed.
        /// </summary>
        private void CheckActiveTransaction(ApiObjectIdentifier transactionId)
        {
            lock (_syncObj)
            {
                var activeTran = Manager!.GetActiveTransaction();
                if (activeTran is null) { throw new FaultException("Нет активной транзакции."); }
                if (!_objectManager.ObjectIdMapper.GetApiIdentifier(activeTran).Equals(transactionId))
                {
                    throw new FaultException($"Нет активной транзакции ({transactionId}).");
                }
            }
        }

        public TransactionImpl? ActiveTransactionImpl
        {
            get
            {
                lock (_syncObj)
                {
                    var activeTran = Manager!.GetActiveTransaction();
                    // Looks up or creates the wrapper keyed by the active transaction itself;
                    // returns null when none is active.
                    return activeTran is not null ? _objectManager.EnsureObjectImpl<TransactionImpl>(activeTran, activeTran) : null;
                }
            }
        }

        public void CommitTransaction(ApiObjectIdentifier transactionId)
        {
            lock (_syncObj)
            {
                CheckActiveTransaction(transactionId);
                // The commit itself is passed as a delegate that the logger invokes, so logging
                // wraps the commit rather than following it.
                _transactionLogger!.LogTransactionCommiting(() => Manager!.CommitTransaction());
            }
        }

        public void PreCommitTransaction(ApiObjectIdentifier transactionId)
        {
            lock (_syncObj)
            {
                CheckActiveTransaction(transactionId);
                // Pre-commit goes straight to the model manager with no log entry.
                Manager!.PreCommitTransaction();
            }
        }

        /// <summary>
        /// A missing user yields null, so the editor and creator values assigned below are null
        /// too.
        /// </summary>
        private static string? GetUserInfo(IUser? currentUser)
        {
            if (currentUser is null) return null;
            return currentUser.DisplayName;
        }

        /// <summary>
        /// Runs on whatever thread raises the event and takes no lock of its own. It builds a list
        /// of automatic property definitions for each live property owner and assigns those not set
        /// by hand. It then fills serial numbers and cleans unused values.
        /// </summary>
        private void OnBeforeCommitLastTransaction(object? sender, BeforeLastCommitEventArgs eventArgs)
        {
            var propertiesModelRegistry = _objectManager.PropertiesModelRegistry;

            //Ищем автозаполняемые свойства
            var currentDateTimeStringPropertyValueProxy = new DateTimePropertyValueProxy(DateTime.Now, true, propertiesModelRegistry.CommonModelRegistry);
            // Both value proxies are built once per event, so every object in the commit receives
            // the same timestamp and user.
            var currentUserStringPropertyValueProxy = new StringPropertyValueProxy(GetUserInfo(propertiesModelRegistry.SecurityModelRegistry.SecurityManager.CurrentUser), propertiesModelRegistry.CommonModelRegistry);
            foreach (var autoModifiedObject in eventArgs.AutoModifiedObjectSet.OfType<IPropertyOwner>())
            {
                if (!autoModifiedObject.IsAlive) continue; // если объект мертв

                IContract? оwnerContract;
                {
                    var modelRegistry = propertiesModelRegistry.ConceptsPackageRegistry;
                    // Picks the concept by runtime type; any other owner reaches `default`, whose
                    // `continue` moves the outer `foreach` to the next object.
                    switch (autoModifiedObject)
                    {
                        case IElement:
                            оwnerContract = modelRegistry.ElementConcept;
                            break;
                        case IDocument:
                            оwnerContract = modelRegistry.DocumentConcept;
                            break;
                        case IGroup:
                            оwnerContract = modelRegistry.GroupConcept;
                            break;
                        case IViewpoint:
                            оwnerContract = modelRegistry.ViewpointConcept;
                            break;
                        default: continue;
                    }
                }

                var autoEditablePropertyDefs = new List<IPropertyDefinition>();

                var isImporter = Manager!.IsImporter;

                {
                    var modelRegistry = propertiesModelRegistry.PropertyDefinitionsPackageRegistry;

                    //дата последнего изменения
                    autoEditablePropertyDefs.Add(modelRegistry.DateOfLastChangePropDef);

                    //ответственный
                    if (!ReferenceEquals(оwnerContract, propertiesModelRegistry.ConceptsPackageRegistry.GroupConcept) && !isImporter)
                    {
                        autoEditablePropertyDefs.Add(modelRegistry.Editor);
                    }

                    //создатель и дата создания
                    if (autoModifiedObject.ObjectState == ObjectState.INSERTED && !isImporter)
                    {
                        autoEditablePropertyDefs.AddRange(new IPropertyDefinition[] { modelRegistry.Creator, modelRegistry.DateOfCreationPropDef });
                    }
                }

                // Objects absent from the manual set get an empty set, so none of their automatic
                // definitions is excluded.
                if (!eventArgs.ManualModifiedObjectSet.TryGetValue(autoModifiedObject, out var manualPropDefs))
                {
                    manualPropDefs = new();
                }

                //Заполняем автополя
                var conceptualProperties = from propDef in autoEditablePropertyDefs //все автозаполняемые свойства
                                           where !manualPropDefs.Contains(propDef) //не назначались вручную
                                           //выбираем подходящее контрактное свойство
                                           let contractPropertySource = (from contractPropertySource in propertiesModelRegistry.OwnershipPackageRegistry.DetectPropertyQualifiers(оwnerContract, propDef).OfType<IContractPropertySource>() select contractPropertySource).FirstOrDefault()
                                           where contractPropertySource is not null //если нашлось подходящее свойство в контракте
                                           //создаем и инициализируем обладаемое концептуальное свойство
                                           let conceptualProperty = propertiesModelRegistry.OwnershipPackageRegistry.ModelObjectsFactory.CreateConceptualProperty(autoModifiedObject, contractPropertySource, OwnerPropertyOptions.NoSubordinatedPropertiesRequired)
                                           select conceptualProperty;
                // The query is lazy, so conceptual properties are created while this loop
                // iterates. A definition is dropped when the concept offers no
                // `IContractPropertySource` qualifier for it; otherwise the first qualifier is
                // used.
                foreach (var conceptualProperty in conceptualProperties)
                {
                    // Date-time definitions receive the current time; every other automatic
                    // definition receives the user's display name.
                    conceptualProperty.Assign(conceptualProperty.Definition is IDateTimePropertyDefinition ? currentDateTimeStringPropertyValueProxy : currentUserStringPropertyValueProxy);
                }
            }

            // Заполняем автоматически заполняемые поля серийных номеров
            for (var i = 0; i < eventArgs.AutoSerialNumberOwners.Count; i++)
            {
                // `AutoSerialNumberOwners` and `AutoSerialNumberFlags` are read as parallel lists
                // by the same index, so the flags list must be at least as long as the owners
                // list.
                var owner = eventArgs.AutoSerialNumberOwners[i];
                var snFlags = eventArgs.AutoSerialNumberFlags[i];
                // Dead owners and owners whose serial numbers were set by hand keep their values.
                if (!owner.IsAlive || eventArgs.ManualSerialNumberOwners.Contains(owner))
                    continue;
                owner.SetSerialNumbers(snFlags, true);
            }

            // Runs after all assignments above, once per event.
            propertiesModelRegistry.CleanUnusedPropValues();
        }

        public void RollbackTransaction(ApiObjectIdentifier transactionId)
        {
            lock (_syncObj)
            {
                CheckActiveTransaction(transactionId);
                // The rollback entry is written only after the rollback returns, so a rollback
                // that throws is not logged.
                Manager!.RollbackTransaction();
                _transactionLogger!.LogTransactionRollingBack();
            }
        }

        public void Dispose()
        {
            // The flag is set before taking the lock; any later call returns here without touching
            // the manager.
            if (_disposed) return;
            _disposed = true;
            lock (_syncObj)
            {
                // `Manager` can be null when the object space is gone, and then there is nothing
                // to clear or unsubscribe.
                var manager = Manager;
                if (manager is not null)
                {
                    manager.Clear();
                    // Removes the handler attached in `Open`, so later commits on this model
                    // manager no longer fill automatic fields through this instance.
                    manager.BeforeLastCommit -= OnBeforeCommitLastTransaction;
                }
            }
        }
    }
}
