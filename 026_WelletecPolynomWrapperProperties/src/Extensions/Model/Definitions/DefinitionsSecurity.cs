/*
 * Holds the definitions security's list of rights, each granting one role access, and keeps the
 * access control manager's permissions in step with that list. Adding a right creates it through
 * the package registry and grants that role read and write on this object, the concept manager and
 * the measure manager, plus storage write. Removing a right deletes it and then rebuilds
 * everything: permissions on those objects and storage permissions are cleared, and each remaining
 * right with a subject is granted again.
 */
using System;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions
{
    public class DefinitionsSecurity : ModelObject, IDefinitionsSecurity
    {
        private readonly IMembersFactory _collectionWrappersFactory;
        private readonly IPropertiesModelRegistry _registry;

        private IAccessControlManager AccessControlManager { get; }

        public new IDefinitionsSecurityData Data => (IDefinitionsSecurityData) base.Data;

        #region Security stuff

        public IModelCollection<IDefinitionRight> DefinitionRights =>
            ((IBaseCollectionWrappingMember<IDefinitionRight>)_collectionWrappersFactory.
                            EnsureStoredCollectionMember<IDefinitionRightData, IDefinitionRight>(
                            ref _definitionRightsMember, Data.DefinitionRights, this, nameof(DefinitionRights))).Collection;

        /// <summary>
        /// The duplicate check runs first. The method does nothing if the role already has a right,
        /// so AddRight never adds a second entry for one role, and it also does nothing when
        /// WriteAccess is false.
        /// </summary>
        public void AddRight(IRole subject)
        {
            if (DefinitionRights.Any(definitionRight => Equals(definitionRight.Subject, subject))) return;
            if (!WriteAccess) return;
            var definint = _registry.DefinitionsPackageRegistry.CreateDefinitionRight(subject, this);
            AddedDefinitionRight(definint);
        }

        /// <summary>
        /// Null subjects and roles without a right are ignored, and so is the whole call when
        /// WriteAccess is false.
        /// </summary>
        public void RemoveRight(IRole subject)
        {
            if (subject == null)
                return;

            var definitionRight = DefinitionRights.FirstOrDefault(definitionRight => Equals(definitionRight.Subject, subject));
            if (definitionRight != null && WriteAccess)
            {
                definitionRight.Delete();
                RemovedDefinitionRight();
            }
        }

        private WeakReference<IStoredCollectionMember<IDefinitionRight>> _definitionRightsMember;

        /// <summary>
        /// Grants read and write without execute on this object, the concept manager and the measure
        /// manager, plus storage write access.
        /// </summary>
        private void AddedDefinitionRight(IDefinitionRight definitionRight)
        {
            var criticalRight = new Right(read: true, write: true, auto: false);
            var role = definitionRight.Subject;
            AccessControlManager.SetRight(role, Data, criticalRight);
            AccessControlManager.SetRight(role, _registry.ConceptsPackageRegistry.ConceptManager.Data, criticalRight);
            AccessControlManager.SetRight(role, _registry.MeasurementsModelRegistry.MeasureManager.Data, criticalRight);
            _registry.StorageModelRegistry.StorageOptions.SetWriteRight(role, true);
        }

        private void RemovedDefinitionRight()
        {
            RecalculateAllRights();
        }

        /// <summary>
        /// The concept manager's rights are cleared here and granted again by
        /// AddedDefinitionRight.
        /// </summary>
        private void ClearAllPermissions()
        {
            AccessControlManager.RemoveAllRights(Data);
            var conceptManager = _registry.ConceptsPackageRegistry.ConceptManager;
            AccessControlManager.RemoveAllRights(conceptManager.Data);
            AccessControlManager.RemoveAllRights(_registry.MeasurementsModelRegistry.MeasureManager.Data);
            _registry.StorageModelRegistry.StorageOptions.ClearAllPermissions();
        }

        /// <summary>
        /// Clearing comes first so that permissions from deleted rights do not survive the rebuild.
        /// Rights whose Subject is null are skipped, since there is no role to grant.
        /// </summary>
        public void RecalculateAllRights()
        {
            ClearAllPermissions();
            foreach (var definitionRight in DefinitionRights)
            {
                if (definitionRight.Subject != null)
                    AddedDefinitionRight(definitionRight);
            }
        }

        #endregion

        public DefinitionsSecurity(IDefinitionsSecurityData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, IAccessControlManager accessControlManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _collectionWrappersFactory = _registry.CommonModelRegistry.MembersFactory;
            AccessControlManager = accessControlManager;
        }
    }
}
