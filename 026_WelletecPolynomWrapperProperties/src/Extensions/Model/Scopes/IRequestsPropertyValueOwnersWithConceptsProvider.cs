#pragma warning disable 1591
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    /// <summary>
    /// <para lang="en">Interface for provider of requests for getting property value owners by concept.</para>
    /// <para lang="ru">Интерфейс поставщика запросов для получения владельцев значений свойства по концепции.</para>
    /// </summary>
    public interface IRequestsPropertyValueOwnersWithConceptsProvider
    {
        /// <summary>
        /// <para lang="en">Request property value owners with concept.</para>
        /// <para lang="ru">Запросить владельцев значений свойства с концепцией.</para>
        /// </summary>
        /// <returns></returns>
        IList<ISearchQuery> RequestPropertyValueOwnersWithConcept<TPropertyOwner>(IConcept concept)
            where TPropertyOwner : IPropertyOwner;

        /// <summary>
        /// <para lang="en">Request count of contract realization for concept and all sub concepts.</para>
        /// <para lang="ru">Запросить количество реализаций контракта для концепции и всех подконцепций.</para>
        /// </summary>
        /// <returns></returns>
        /// <typeparam name="TPropertyOwner"></typeparam>
        /// <param name="concept"></param>
        int RequestCountOfContractRealizationForConceptAndAllSubConcepts<TPropertyOwner>(IConcept concept)
            where TPropertyOwner : IPropertyOwner;

    }
}
#pragma warning restore 1591
