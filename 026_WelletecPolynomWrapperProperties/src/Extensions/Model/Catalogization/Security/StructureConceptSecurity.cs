/*
 * Models the security of a concept inside a structure. It keeps stored per-subject concept rights
 * and derives a calculated list with one concept right for each right of the owning structure
 * security. DeriveRights rebuilds that list whenever the structure security's rights or the stored
 * rights publish a change, and it reuses cached objects keyed by structure right. Adding or
 * removing a stored right applies access-control rights from the reference security and notifies
 * the structure security. CompleteCreate reads the reference security through StructureSecurity,
 * so that link has to be set first.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    public class StructureConceptSecurity : 
        ModelObject, 
        IStructureConceptSecurity
    {
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        private readonly IAccessControlManager _accessControlManager;
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// Cache of calculated concept rights keyed by the structure right they mirror, so repeated
        /// derivations reuse the same objects instead of building new ones.
        /// </summary>
        private readonly Dictionary<IStructureRight, IStructureConceptRight> _concreteStructureConceptRightsDictionary = new Dictionary<IStructureRight, IStructureConceptRight>();
        /// <summary>
        /// Passed by ref to the members factory's Ensure methods, which supply the member behind
        /// the RightsStorable collection.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IStructureConceptRightStorable>> _rightsStorableMember;
        private WeakReference<ICalculatedCollectionMember<IStructureConceptRight>> _rightsMember;

        public StructureConceptSecurity(
            IStructureConceptSecurityData data,
            IPropertiesModelRegistry registry,
            IAccessControlManager accessControlManager,
            ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _accessControlManager = accessControlManager;
        }

        public new IStructureConceptSecurityData Data => (IStructureConceptSecurityData)base.Data;

        /// <summary>
        /// Pairs DeriveRights as the source of the contents with SubscribeRights as the publishers
        /// this collection listens to.
        /// </summary>
        public IModelCollection<IStructureConceptRight> Rights => MembersFactory.EnsureCalculatedCollectionMember(ref _rightsMember, this, DeriveRights, SubscribeRights, nameof(Rights)).Collection;

        public IConcept Concept => SecurityConcept;

        /// <summary>
        /// Stored collection backed by Data.Rights, which holds the persisted per-subject concept
        /// rights.
        /// </summary>
        public IModelCollection<IStructureConceptRightStorable> RightsStorable => MembersFactory.EnsureStoredCollectionMember<IStructureConceptRightData, IStructureConceptRightStorable>(ref _rightsStorableMember, Data.Rights, this, nameof(RightsStorable)).Collection;

        public IConcept SecurityConcept 
        {
            // Each read wraps the stored concept data through the concepts factory, and the setter
            // stores only the data object, so assigning null clears it.
            get => _registry.ConceptsPackageRegistry.ModelObjectsFactory.CreateConcept(Data.SecurityConcept);
            set => Data.SecurityConcept = value?.Data;
        }

        public IStructureSecurityStorable StructureSecurityStorable 
        {
            get => (IStructureSecurityStorable) _registry.ModelObjectsFactory.Create(Data.StructureSecurity);
            set => Data.StructureSecurity = value?.Data;
        }

        public void CompleteCreate()
        {
            ApplyDefaultRights();
        }

        /// <summary>
        /// Returns the existing stored right whose subject matches by Equals. Otherwise it creates
        /// one, applies the reference access rights to it and notifies the structure security, so
        /// two calls with the same subject yield one right.
        /// </summary>
        public IStructureConceptRightStorable AddRight(ISecurityAccessSubject subject)
        {
            var currentRight = RightsStorable.FirstOrDefault(right =>
            {
                return Equals(right.Subject, subject);
            });

            if (currentRight == null)
            {
                var groupRight = _registry.CatalogizationPackageRegistry.CreateSecuritableCatalogNodeConceptRight(this, subject);
                AddedConceptRight(groupRight);
                return groupRight;
            }

            return currentRight;
        }

        /// <summary>
        /// Does nothing when no stored right matches the subject. Otherwise it deletes that right
        /// and tells the structure security that a concept right was removed.
        /// </summary>
        public void RemoveRight(ISecurityAccessSubject subject)
        {
            var stuctureConceptRightStorable = RightsStorable.FirstOrDefault(right =>
            {
                return Equals(right.Subject, subject);
            });

            if (stuctureConceptRightStorable != null)
            {
                ((IGroupConceptRightStorable)stuctureConceptRightStorable).Delete();

                RemovedConceptRight();
            }
        }

        /// <summary>
        /// The passed right is not used, and every change is reported to the structure security as
        /// a generic add-or-change.
        /// </summary>
        public void ChangedRight(IStructureConceptRightStorable rightStorable)
        {
            StructureSecurity.AddedOrChangedConceptRight();
         }

        public IStructureSecurity StructureSecurity => StructureSecurityStorable?.StructureSecurity;

        public void StructureRightChanged(IStructureRightStorable right)
        {
            // Matches by subject, and when no calculated right shares the subject the change is
            // ignored.
            var conceptRight = Rights.FirstOrDefault(conceptRight =>
            {
                return Equals(conceptRight.Subject, right.Subject);
            });

            conceptRight?.OnParentStructureRightChanged();
        }

        public void ConceptOnPropertySourcesChanged()
        {
            StructureSecurity.AddedOrChangedConceptRight();
        }

        private IList<IPublisher> SubscribeRights()
        {
            // With no structure security or no rights on it there is nothing to follow, so no
            // publishers are returned.
            if (StructureSecurity?.Rights == null)
                return Array.Empty<IPublisher>();

            return new IPublisher[]
            {
                StructureSecurity?.Rights,
                RightsStorable
            };
        }

        /// <summary>
        /// Reconciles the cache with the structure security's current rights. For example, if A and
        /// B are cached and the structure now holds B and C, then B keeps its object with a
        /// refreshed stored link, C gets a new object, and A is dropped from the cache.
        /// </summary>
        private IEnumerable<IStructureConceptRight> DeriveRights()
        {
            // A dead object yields an empty list and leaves the cache untouched.
            if (!IsAlive)
                return Array.Empty<IStructureConceptRight>();
            
            var allRights = StructureSecurity.Rights;
            foreach (var concreteStructureRight in allRights)
            {
                if (_concreteStructureConceptRightsDictionary.ContainsKey(concreteStructureRight))
                {
                    // A cached entry whose real right is no longer alive is evicted and left out
                    // of this result; a later pass recreates it if the structure still lists that
                    // right.
                    if (concreteStructureRight.RealRight.IsAlive)
                        _concreteStructureConceptRightsDictionary[concreteStructureRight].StructureConceptRightStorable =
                            RightsStorable.FirstOrDefault(right => Equals(right.Subject, concreteStructureRight.Subject));
                    else
                        _concreteStructureConceptRightsDictionary.Remove(concreteStructureRight);
                }
                else 
                {
                    var structureConceptRight = _registry.CatalogizationPackageRegistry.CreateConcreteStructureConceptRight(this, concreteStructureRight);
                    // The link is null when no stored right exists for this subject.
                    var rightStorable = RightsStorable.FirstOrDefault(right => Equals(right.Subject, concreteStructureRight.Subject));
                    structureConceptRight.StructureConceptRightStorable = rightStorable;
                    _concreteStructureConceptRightsDictionary.Add(concreteStructureRight, structureConceptRight);
                }
            }
            
            // Cleanup runs after the loop. First it drops cache entries whose structure right is
            // gone, then it deletes stored rights whose subject has no structure right;
            // RemoveRight does the deletion, so the structure security is notified.
            RemoveExcessRightsFromDictionary(allRights);
            RemoveExcessConceptRights(allRights);

            // The result is ordered by the subject's name, with the subject cast to IRole.
            return _concreteStructureConceptRightsDictionary.Values.OrderBy(right => ((IRole)right.Subject).Name);
        }

        /// <summary>
        /// Turns changes of underlying data members into notifications for the wrapper properties;
        /// StructureSecurity is read through StructureSecurityStorable, so both are raised.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            
            switch (memberName)
            {
                case nameof(Data.SecurityConcept):
                    OnPropertyChanged(nameof(SecurityConcept));
                    break;
                case nameof(Data.StructureSecurity):
                    OnPropertyChanged(nameof(StructureSecurityStorable));
                    OnPropertyChanged(nameof(StructureSecurity));
                    break;
            }
        }

        private void ApplyDefaultRights()
        {
            ApplyAccessControlRightsFor(this);
        }

        private void AddedConceptRight(IGroupConceptRightStorable rightStorableStorable)
        {
            ApplyAccessControlRightsFor(rightStorableStorable);
            StructureSecurity.AddedOrChangedConceptRight();
        }

        private void ApplyAccessControlRightsFor(IModelObject accessControlObject)
        {
            // Every subject that holds a right in the reference security gets the same fixed right
            // on the given object's data, and with no reference rights nothing is set.
            foreach (var referenceRight in StructureSecurity.ReferenceSecurity.Rights)
            {
                var strictRight = new Right(true, true, false);
                _accessControlManager.SetRight(referenceRight.Subject, accessControlObject.Data, strictRight);
            }
        }

        private void RemovedConceptRight()
        {
            StructureSecurity.RemovedConceptRight();
        }
        
        private void RemoveExcessRightsFromDictionary(IModelCollection<IStructureRight> allRights)
        {
            var rightToDelete = new List<IStructureRight>();
            foreach (var key in _concreteStructureConceptRightsDictionary.Keys)
            {
                // Keys are collected first and removed afterwards, because removing from a
                // dictionary while enumerating its keys throws.
                if (allRights.All(right => !Equals(right, key)))
                {
                    rightToDelete.Add(key);
                }
            }
            
            foreach (var structureRight in rightToDelete)
            {
                _concreteStructureConceptRightsDictionary.Remove(structureRight);
            }
        }

        private void RemoveExcessConceptRights(IModelCollection<IStructureRight> allRights)
        {
            var rightToDelete = new List<IStructureConceptRightStorable>();
            foreach (var securityRight in RightsStorable)
            {
                // Matches by subject, not by right identity, so a stored right survives as long as
                // any structure right shares its subject.
                if (allRights.All(right => !Equals(right.Subject, securityRight.Subject)))
                {
                    rightToDelete.Add(securityRight);
                }
            }
            
            // Deletion waits until the scan of RightsStorable has finished, so no right is deleted
            // while that collection is being enumerated.
            foreach (var structureRight in rightToDelete)
            {
                RemoveRight(structureRight.Subject);
            }
        }
    }
}
