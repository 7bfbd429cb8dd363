/*
 * Keeps an accountable container's security elements as a model object over its data record,
 * offering add, remove and a stored collection of the elements. Add refuses an element that
 * already has a role entry in the data and otherwise asks the data to ensure one, so adding the
 * same element twice reports no change. Rights come from the tickets manager's data, and a change
 * provider is subscribed on the first request.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    /// <inheritdoc cref="IAccountableSecurityElementsContainerStored"/>
    public class AccountableSecurityElementsContainerStored :
        ModelObject, IAccountableSecurityElementsContainerStored
    {
        /// <summary>
        /// Typed as the tickets registry so that TicketsManager and the properties registry's
        /// members factory can be reached.
        /// </summary>
        private readonly ITicketsModelRegistry _registry;
        /// <summary>
        /// Held weakly and passed by ref, together with Data.SecurityElements, to
        /// EnsureStoredCollectionMember.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ISecurityElement>> _securityElementsMember;
        private ModelObjectRightChangedEventProvider _rightChangedEventProvider;


        /// <summary>
        /// Фабрика
        /// </summary>
        private IMembersFactory MembersFactory => _registry.PropertiesModelRegistry.CommonModelRegistry.MembersFactory;

        public AccountableSecurityElementsContainerStored(IAccountableSecurityElementsContainerData data,
            ISubscriptionsManager subscriptionsManager,
            ITicketsModelRegistry registry) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }
        
        #region IOperations

        /// <inheritdoc />
        public bool AddSecurityElement(ISecurityElement securityElement)
        {
            // An existing role entry means the element is already present, so false is returned
            // without writing.
            if (Data.GetRoleSecurityElements(securityElement?.Data) != null)
            {
                return false;
            }
            
            // True only when the data hands back an entry for the element.
            return Data.EnsureRoleSecurityElements(securityElement?.Data) != null;
        }

        /// <inheritdoc />
        public bool RemoveSecurityElement(ISecurityElement securityElement)
        {
            // Returns whatever the data's removal reports.
            return Data.RemoveRoleSecurityElements(securityElement?.Data);
        }

        /// <inheritdoc />
        public new IAccountableSecurityElementsContainerData Data => (IAccountableSecurityElementsContainerData)base.Data;


        /// <inheritdoc cref="IAccountableSecurityElementsContainer.SecurityElements"/>
        public IModelCollection<ISecurityElement> SecurityElements => MembersFactory
            .EnsureStoredCollectionMember(ref _securityElementsMember, Data.SecurityElements, this,
                nameof(SecurityElements)).Collection;

        #endregion


        #region CoreObject

        /// <inheritdoc/>
        public Engine.Concurrency.Package.Right? CalculateRight()
        {
            // Same lazy pattern as the other ticket-context objects, using the model-object
            // variant of the provider because this class derives from ModelObject.
            ITicketsManager ticketsManager = _registry.TicketsManager;
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(ticketsManager.Data);
            }

            return ticketsManager.Data.Right;
        }
        #endregion

    }
}
