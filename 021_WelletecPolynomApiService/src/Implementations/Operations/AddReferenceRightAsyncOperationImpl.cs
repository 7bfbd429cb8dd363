/*
 * Runs, as a tracked asynchronous operation, the grant of a right on a reference's security
 * settings to a role, reporting progress over the child catalog securities. Create validates the
 * reference security settings and the role taken from the request and returns the operation's
 * data. GetItemsToProcess collects the direct catalog securities and then their descendants level
 * by level. The base class removes the repeated entries this produces.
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
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;
    internal class AddReferenceRightAsyncOperationImpl : AsyncOperationWithProcessingItemsImpl
    {
        /// <summary>
        /// Number of passes over each child catalog's subtree, one per target depth 0 through 3.
        /// </summary>
        private const int DepthLimit = 4;

        private readonly IReferenceSecurity _referenceSecurity;
        private readonly IRole _role;

        public AddReferenceRightAsyncOperationImpl(ObjectManager objectManager, IReferenceSecurity referenceSecurity, IRole role)
            : base(objectManager, Meta.AddReferenceRightAsyncOperation, false)
        {
            _referenceSecurity = referenceSecurity;
            _role = role;
        }

        /// <summary>
        /// The direct catalog securities are added before the loop and again on every pass, so they
        /// appear several times. InitOperation's Distinct reduces them to one entry each. Each pass
        /// then adds the nodes at the current target depth under every catalog. Further passes stop
        /// once the list holds more than 100 entries, though a single pass may exceed that.
        /// </summary>
        protected override IList<IPublisher> GetItemsToProcess()
        {
            var result = new List<IPublisher>();
            var depth = 0;
            foreach (var security in _referenceSecurity.ChildrenCatalogSecurities)
                result.Add(security);
            for (; result.Count <= 100 && depth < DepthLimit; depth++)
            {
                foreach (var security in _referenceSecurity.ChildrenCatalogSecurities)
                {
                    result.Add(security);
                    RecursiveAddItemsToProcess(security, 0, depth, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Descends through ChildrenSecurities and adds only the nodes that lie exactly targetDepth
        /// levels below the given security's children.
        /// </summary>
        private void RecursiveAddItemsToProcess(IStructureSecurity security, int currentDepth, int targetDepth, IList<IPublisher> itemsToProcess)
        {
            foreach (var childSecurity in security.ChildrenSecurities)
            {
                if (targetDepth == currentDepth)
                    itemsToProcess.Add(childSecurity);
                else
                    RecursiveAddItemsToProcess(childSecurity, currentDepth + 1, targetDepth, itemsToProcess);
            }
        }

        protected override void ExecuteOverride()
        {
            var logger = ObjectManager.EventLoggersSource.ReferenceSecurityLogger;
            IReferenceRight coreReferenceRight = null;
            // The logger runs the add action, and the lambda captures the right it creates, which
            // then receives an API object through EnsureObjectImpl.
            logger.LogReferenceAdminAdding(() => { coreReferenceRight = _referenceSecurity.AddRight(_role); }, _referenceSecurity.Reference, _role);
            Result = ObjectManager.EnsureObjectImpl<ReferenceRightImpl>(coreReferenceRight, ObjectManager.FullMdmFactory.Create(coreReferenceRight));
        }

        /// <summary>
        /// Expects parameter 0 to be reference security settings and parameter 1 to be a role. Both
        /// are validated with a display label, and each is wrapped before the operation is built.
        /// </summary>
        public static void Create(SessionData sessionData, ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
        {
            var paramObject1 = (ApiObjectData)objectData.Parameters[0];
            var objectManager = sessionData.ObjectManager;
            var referenceSecurityImpl = objectManager.GetObjectImpl<ReferenceSecurityImpl>(paramObject1);
            referenceSecurityImpl.EnsureValid("Настройки безопасности справочника");

            var paramObject2 = (ApiObjectData)objectData.Parameters[1];
            var roleImpl = objectManager.GetObjectImpl<RoleImpl>(paramObject2);
            roleImpl.EnsureValid("Роль");
            var role = roleImpl.Role;

            var asyncOperationImpl = new AddReferenceRightAsyncOperationImpl(objectManager, referenceSecurityImpl.ReferenceSecurity.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IReferenceSecurity>(), role.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.IRole>());
            operationImpl.ReturnResult(asyncOperationImpl.GetData());
        }
    }
}
