/*
 * Runs, as a tracked asynchronous operation, the grant of a right on a catalog's security settings
 * to a role. Create reads the security settings and the role from the request parameters,
 * validates both and returns the operation's data. Before execution, GetItemsToProcess gathers
 * descendant security publishers level by level, and the base class counts progress as they
 * report.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Operations
{
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Api.DataContract.Objects;
    using Welletec.Polynom.Api.Metadata.Meta;
    using Welletec.Polynom.Api.Service.Internal.EventLog;
    using Welletec.Polynom.Api.Service.Implementations.Objects;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    internal class AddCatalogRightAsyncOperationImpl : AsyncOperationWithProcessingItemsImpl
    {
        /// <summary>
        /// Number of levels below the root structure item that are scanned, one breadth pass each
        /// for target depths 0 through 4.
        /// </summary>
        private const int DepthLimit = 5;

        private readonly IStructureSecurity _structureSecurity;
        private readonly IRole _role;

        public AddCatalogRightAsyncOperationImpl(ObjectManager objectManager, IStructureSecurity structureSecurity, IRole role)
            : base(objectManager, Meta.AddCatalogRightAsyncOperation, false)
        {
            _structureSecurity = structureSecurity;
            _role = role;
        }

        /// <summary>
        /// Builds the list breadth-first by re-walking from the root for each target depth. Depth 0
        /// adds direct children and depth 1 adds grandchildren. The count is checked only before
        /// each pass, so one pass can push the list well past 100. Once it holds more than 100
        /// items, no deeper level is added.
        /// </summary>
        protected override IList<IPublisher> GetItemsToProcess()
        {
            var result = new List<IPublisher>();
            for (var depth = 0; result.Count <= 100 && depth < DepthLimit; depth++)
                RecursiveAddItemsToProcess(_structureSecurity, 0, depth, result);
            return result;
        }

        /// <summary>
        /// Adds only the nodes exactly targetDepth levels under the given security's children and
        /// skips the levels above. For example, with targetDepth 2 it descends twice and adds the
        /// great-grandchildren of the root.
        /// </summary>
        private void RecursiveAddItemsToProcess(IStructureSecurity security, int currentDepth, int targetDepth, IList<IPublisher> itemsToProcess)
        {
            foreach (var childSecurity in security.StructureItem.ChildrenSecuritableStructureItems.Select(item => item.Security))
            {
                if (targetDepth == currentDepth)
                    itemsToProcess.Add(childSecurity);
                else
                    RecursiveAddItemsToProcess(childSecurity, currentDepth + 1, targetDepth, itemsToProcess);
            }
        }

        protected override void ExecuteOverride()
        {
            var logger = ObjectManager.EventLoggersSource.AccessControlLogger;
            IStructureRightStorable coreStructureRightStorable = null;
            // The logger runs the add action, and the lambda captures the stored right it returns.
            logger.LogBaseCatalogRightAdding(() => { coreStructureRightStorable = _structureSecurity.AddRight(_role); }, (IBaseCatalog)_structureSecurity.StructureItem, _role);
            // Maps the stored right back to its wrapper in Rights by comparing RealRight. First
            // throws if no wrapper matches.
            var structureRightImpl = _structureSecurity.Rights.First(right => Equals(right.RealRight, coreStructureRightStorable));
            Result = ObjectManager.EnsureObjectImpl<StructureRightImpl>(structureRightImpl, ObjectManager.FullMdmFactory.Create(structureRightImpl));
        }

        /// <summary>
        /// Expects parameter 0 to be catalog security settings and parameter 1 to be a role. Each
        /// is checked with EnsureValid, which is given a display label, before the operation is
        /// built.
        /// </summary>
        public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
        {
            var paramObject1 = (ApiObjectData)objectData.Parameters[0];
            var objectManager = sessionData.ObjectManager;
            var structureSecurityImpl = objectManager.GetObjectImpl<StructureSecurityImpl>(paramObject1);
            structureSecurityImpl.EnsureValid("Настройки безопасности каталога");

            var paramObject2 = (ApiObjectData)objectData.Parameters[1];
            var roleImpl = objectManager.GetObjectImpl<RoleImpl>(paramObject2);
            roleImpl.EnsureValid("Роль");
            var role = roleImpl.Role;

            var asyncOperationImpl = new AddCatalogRightAsyncOperationImpl(objectManager, structureSecurityImpl.StructureSecurity.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureSecurity>(), role.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole>());
            operationImpl.ReturnResult(asyncOperationImpl.GetData());
        }
    }
}
