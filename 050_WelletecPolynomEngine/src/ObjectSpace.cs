/*
 * Gives one session its working view of a database storage. The core object, access control,
 * sequence and subscription managers are built only when first used, and locking, exclusive mode
 * and transactions are passed on to them. An incoming update package is split into core, access
 * control and sequence parts. Each part is checked for conflicts before and after it is applied,
 * and the whole update is wrapped in begin and end auto-refresh events. Open checks the storage
 * version after construction, and CheckDisconnected compares cached storage info with a fresh read
 * to find out whether the database was replaced.
 */
using System;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Exceptions;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.AccessControl;
using Welletec.Polynom.Engine.Core.Entity.Concurrency;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Engine.Storage;
using Welletec.Polynom.Engine.Transaction;
using Welletec.Polynom.Tools.Log;
using EnvironmentContext = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Engine
{
    /// <summary>
    ///     Object space.
    /// </summary>
    internal sealed class ObjectSpace : ConcurrencyItemAbstract, IObjectSpace
    {
        #region Fields
        /// <summary>
        /// Filled the first time StorageInfo is read and kept after that; CheckDisconnected
        /// compares this cached copy with a fresh read from the database.
        /// </summary>
        private StorageInfo? _storageInfo;
        private SubscriptionsManager _subscriptionsManager;
        /// <summary>
        /// These managers are created lazily by their properties and stay null until then, which is
        /// why Dispose calls each one with a null-conditional.
        /// </summary>
        private ICoreObjectManager _coreObjectManager;
        private IAccessControlManager _accessControlManager;
        private ISequencesManager _sequencesManager;
        #endregion

        #region Properties
        /// <summary>
        /// Менеджер транзакций 
        /// </summary>
        private ObjectSpaceTransactionManager TransactionManager { get; }

        /// <summary>
        /// Менеджер модельной информации на сессию
        /// </summary>
        public IRunTimeModelManager ModelManager { get; }
        #endregion

        #region Constructors
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="driver">DataBase driver.</param>
        /// <param name="modelManager">Менеджер модельной информации на сессию</param>
        /// <param name="concurrencyManager">Concurrency manager.</param>
        /// <param name="sessionInfo">Session info.</param>
        /// <param name="objectIdGenerator">Object Id generator</param>
        public ObjectSpace(IDriver driver, IRunTimeModelManager modelManager, IConcurrencyManager concurrencyManager, SessionInfo sessionInfo, IObjectIdGenerator objectIdGenerator)
            : base(sessionInfo, concurrencyManager)
        {
            Driver = driver;
            ModelManager = modelManager;
            // The transaction manager gets this space and the id generator; Update reads its
            // HasChanges flag to decide whether a package may be applied.
            TransactionManager = new ObjectSpaceTransactionManager(this, objectIdGenerator);
        }
        #endregion

        #region Overrided methods
        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Only managers that their properties actually created get disposed; the ExternalData
            // that callers attach is disposed along with them.
            _subscriptionsManager?.Dispose();
            _accessControlManager?.Dispose();
            _coreObjectManager?.Dispose();
            _sequencesManager?.Dispose();
            ExternalData?.Dispose();
        }
        #endregion

        #region Public  members

        /// <inheritdoc />
        public IDriver Driver { get; }

        /// <inheritdoc />
        public ISchema Schema => CoreObjectManager.Schema;

        /// <summary>
        /// Логическое имя БД
        /// </summary>
        public override string Vault => $"DS={Driver.DataSource}:{Driver.Port};DB={Driver.InitialCatalog};SC={Driver.SchemaName}";

        /// <inheritdoc />
        public override bool TryLock(TimeSpan time) => CoreObjectManager.TryLock(time);

        /// <inheritdoc />
        public override void Lock() => CoreObjectManager.Lock();

        /// <inheritdoc />
        public override void Unlock() => CoreObjectManager.Unlock();

        /// <inheritdoc />
        public override void BeginExclusiveMode()
        {
            // The sequence manager enters exclusive mode before the base class does.
            SequenceManager.BeginExclusiveMode();
            base.BeginExclusiveMode();
        }

        /// <inheritdoc />
        public override void EndExclusiveMode()
        {
            // On exit the order is the same: the sequence manager leaves exclusive mode first,
            // then the base class.
            SequenceManager.EndExclusiveMode();
            base.EndExclusiveMode();
        }

        /// <summary>
        /// Both pre-update conflict checks run before anything is written, so a conflict found
        /// there leaves the space untouched; after that, access control is updated, then core
        /// objects, then rights events are raised, then sequences.
        /// </summary>
        private void Update(UpdatePackage coreObjectUpdatePackage, UpdatePackage accessControlUpdatePackage, UpdatePackage sequenceUpdatePackage)
        {
            if (CoreObjectManager.PreUpdateCheckConflict(coreObjectUpdatePackage, EnvironmentContext.NeedLogChanges))
            {
                throw new ChangeConflictException();
            }

            if (AccessControlManager.PreUpdateCheckConflict(accessControlUpdatePackage, EnvironmentContext.NeedLogChanges))
            {
                throw new ChangeConflictException();
            }

            AccessControlManager.Update(accessControlUpdatePackage, EnvironmentContext.NeedLogChanges);
            CoreObjectManager.Update(coreObjectUpdatePackage, EnvironmentContext.NeedLogChanges);

            // Rights-change events are built from the access control part, which must be an
            // AccessControlUpdatePackage; any other type fails the cast with InvalidCastException.
            new UpdateRightEventGenerator(CoreObjectManager, AccessControlManager).EmitEvent((AccessControlUpdatePackage)accessControlUpdatePackage);
            SequenceManager.Update(sequenceUpdatePackage);

            // Post-update conflict checks run only while the transaction manager reports
            // uncommitted local changes; without such changes the method ends once the package is
            // applied.
            if (!TransactionManager.HasChanges)
                return;

            if (CoreObjectManager.PostUpdateCheckConflict(coreObjectUpdatePackage))
            {
                throw new ChangeConflictException();
            }

            if (AccessControlManager.PostUpdateCheckConflict(accessControlUpdatePackage))
            {
                throw new ChangeConflictException();
            }
        }

        /// <inheritdoc />
        public override bool Update(UpdatePackage? updatePackage, bool force)
        {
            // Returns false (not applied) when the space is disposed, read-only (an ExclusiveRead
            // space, which only reads, is still refreshed) or in exclusive mode; a null package
            // counts as applied and returns true.
            if (IsDisposed)
                return false;

            if (!IsReadWrite && ConcurrencyMode != ConcurrencyMode.ExclusiveRead)
                return false;

            if (IsExclusiveMode)
                return false;

            if (updatePackage == null)
                return true;

            try
            {
                // Without force, a package is never applied over uncommitted local changes and
                // false is returned; with force it is applied anyway.
                if (!force && TransactionManager.HasChanges)
                    return false;

                // Splits the package into the parts handled by the core object, access control and
                // sequence managers.
                UpdatePackage.GetUpdatePackageSubItem(updatePackage,
                    out var coreObjectUpdatePackage,
                    out var accessControlUpdatePackage,
                    out var sequenceUpdatePackage);
                RaiseAutoRefreshEvent(RefreshEventType.Begin, coreObjectUpdatePackage);
                try
                {
                    Update(coreObjectUpdatePackage, accessControlUpdatePackage, sequenceUpdatePackage);
                }
                catch (Exception e)
                {
                    // Without force, every failure is turned into a false result, except one that
                    // asks for the space to be closed, either directly or as the inner exception;
                    // with force, every failure propagates.
                    if (force || e is ObjectSpaceShouldBeClosedException || e.InnerException is ObjectSpaceShouldBeClosedException)
                        throw;
                    return false;
                }
                finally
                {
                    // The End event is raised even when applying fails, so listeners always get a
                    // Begin followed by an End for the same core package.
                    RaiseAutoRefreshEvent(RefreshEventType.End, coreObjectUpdatePackage);
                }
            }
            catch (Exception exception)
            {
                // Only exceptions that propagate reach this point and get logged before rethrow;
                // failures converted to false return without logging.
                Logger.Current.Error(exception);
                throw;
            }

            return true;
        }

        /// <inheritdoc />
        public override bool CheckDisconnected()
        {
            //Перепроверяем состояние объектспейса
            if (IsDisconnected)
                return true;

            // Reads storage info from the database again and compares version and creation date
            // with the cached copy; if both match, the same storage is still attached.
            try
            {
                var storageInfo = StorageFactory.GetStorageInfo(Driver);
                // If nothing was cached yet, this reads the storage now, right after the fresh
                // read, so the two values are compared against an equally current read.
                var currentStorageInfo = StorageInfo;
                var versionCheck = currentStorageInfo.Version.Equals(storageInfo.Version);
                var dateOfCreationCheck = currentStorageInfo.DateOfCreation.Equals(storageInfo.DateOfCreation);
                if (versionCheck && dateOfCreationCheck)
                    return false;

                // On a mismatch, the concurrency data kept for this driver is cleared and the
                // space reports itself disconnected.
                Logger.Current.Warn($"StorageInfo check mismatch (VersionCheck={versionCheck}, DateOfCreationCheck={dateOfCreationCheck}), disconnect.");
                ConcurrencyManagerFactory.ClearData(Driver);
                return true;
            }
            catch (Exception)
            {
                //ну упал, ну прибили БД, что теперь.
            }

            // If reading storage info threw, the exception is ignored and the result falls back to
            // the current IsDisconnected flag.
            return IsDisconnected;
        }

        /// <inheritdoc />
        public ISubscriptionsManager SubscriptionsManager => _subscriptionsManager ?? (_subscriptionsManager = new SubscriptionsManager());

        /// <inheritdoc />
        public IDisposable? ExternalData { get; set; }

        private void CheckStorageVersion()
        {
            // The repository is disposed once the check finishes; Open wraps any failure through
            // ExceptionHandler.
            using (var storageInfoRepository = StorageInfoFactory.Create(Driver))                
                storageInfoRepository.Check();
        }

        /// <inheritdoc />
        public void BeginAdministrationSession()
        {
            AccessControlManager.BeginAdministrationSession();
        }

        /// <inheritdoc />
        public void UpdateFromCommit()
        {
            // Passes this space to the concurrency manager, which applies committed changes to it.
            ConcurrencyManager.UpdateFromCommit(this);
        }

        /// <inheritdoc />
        public void EndAdministrationSession()
        {
            AccessControlManager.EndAdministrationSession();
        }

        /// <inheritdoc />
        public bool IsAdministrationSession => AccessControlManager.IsAdministrationSession;
        #endregion

        #region IObjectSpace

        /// <inheritdoc />
        public StorageInfo StorageInfo => _storageInfo ??= StorageFactory.GetStorageInfo(Driver);

        /// <inheritdoc />
        public ICoreObjectManager CoreObjectManager
        {
            // The field is assigned before Configure runs, so code reached from Configure that
            // reads this property gets the same instance instead of building a second one.
            get
            {
                if (_coreObjectManager != null)
                    return _coreObjectManager;

                var manager = CoreObjectManagerFactory.Create(this);
                _coreObjectManager = manager;
                _coreObjectManager.Configure();

                return _coreObjectManager;
            }
        }

        /// <inheritdoc />
        public IAccessControlManager AccessControlManager
        {
            // The space always creates and owns its own access control manager on first access,
            // but once a core object manager exists, the core manager's access control manager is
            // returned instead; the result depends on whether CoreObjectManager was created first.
            get
            {
                if (_accessControlManager == null)
                {
                    _accessControlManager = AccessControlManagerFactory.Create(Driver, SubscriptionsManager);
                    // Sets this space as Owner of the locally created manager; Dispose releases
                    // that instance whichever one the getter returns.
                    _accessControlManager.Owner = this;
                }

                if (_coreObjectManager != null)
                    return _coreObjectManager.AccessControlManager;

                return _accessControlManager;
            }
        }

        /// <inheritdoc />
        public ISequencesManager SequenceManager => _sequencesManager ?? (_sequencesManager = SequencesFactory.Create(Driver));

        /// <summary>
        /// The explicit interface member forwards to the inherited IsFaulted state.
        /// </summary>
        bool IObjectSpace.IsFaulted => IsFaulted;

        /// <inheritdoc />
        public IObjectSpaceTransaction BeginTransaction()
        {
            return TransactionManager.BeginTransaction();
        }

        /// <inheritdoc />
        void IDisposable.Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        ///     Open.
        /// </summary>
        public void Open()
        {
            // Open does nothing on a disposed space; otherwise it checks the storage version
            // through a repository.
            if (IsDisposed)
                return;

            try
            {
                CheckStorageVersion();
            }
            catch (Exception exception)
            {
                throw ExceptionHandler(exception);
            }
        }

        /// <summary>
        ///     Exception handler.
        /// </summary>
        private Exception ExceptionHandler(Exception ex)
        {
            // Logs the failure, rethrows ORM exceptions unchanged, and wraps every other exception
            // in a CoreException that keeps the original message and inner exception.
            Logger.Current.Error(ex);
            if (ex is OrmException)
                throw ex;
            throw new CoreException(ex.Message, ex);
        }
        #endregion
    }
}
