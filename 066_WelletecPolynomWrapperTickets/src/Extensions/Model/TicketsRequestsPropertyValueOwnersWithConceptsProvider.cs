/*
 * Answers concept-based property-owner requests for tickets only. Each method checks whether the
 * requested owner type accepts a Ticket. If so, it asks either the scopes registry for search
 * queries or the object manager for realizer counts. Otherwise it returns an empty result.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    /// <summary>
    /// Класс поставщика одержателей свойств попадающих в область "Одержатели свойств" по концепции
    /// </summary>
    public class TicketsRequestsPropertyValueOwnersWithConceptsProvider : IRequestsPropertyValueOwnersWithConceptsProvider
    {
        private readonly ITicketsModelRegistry _registry;
        private readonly ICoreObjectManager _objectManager;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="registry"> Реестр модели прикладной функциональности "Заявки"</param>
        /// <param name="objectManager">Менеджер объектов</param>
        public TicketsRequestsPropertyValueOwnersWithConceptsProvider(ITicketsModelRegistry registry, ICoreObjectManager objectManager)
        {
            _registry = registry;
            _objectManager = objectManager;
        }

        /// <inheritdoc/> 
        public IList<ISearchQuery> RequestPropertyValueOwnersWithConcept<TPropertyOwner>(IConcept concept) where TPropertyOwner : IPropertyOwner
        {
            // True when TPropertyOwner is Ticket or a base type or interface of it, so a request
            // for IPropertyOwner itself also matches.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Ticket)))
            {
                // The queries are copied into a list, so the caller gets a fixed result rather
                // than a deferred sequence.
                return _registry.PropertiesModelRegistry.ScopesPackageRegistry.RequestRealizersOfConceptQueries<TicketData, ConceptData>(concept).ToList();
            }

            // Any other owner type gets an empty array, not null.
            return Array.Empty<ISearchQuery>();
        }

        /// <inheritdoc/> 
        public int RequestCountOfContractRealizationForConceptAndAllSubConcepts<TPropertyOwner>(IConcept concept) where TPropertyOwner : IPropertyOwner
        {
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Ticket)))
            {
                // Counts realizers across the concept and all its subconcepts, not just the given
                // concept.
                return _objectManager.SelectContractRealizers<TicketData>(concept.SelfAndAllSubConcepts).Count();
            }

            // Owner types that cannot hold a Ticket report zero realizers.
            return 0;
        }
    }
}
