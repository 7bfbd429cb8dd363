/*
 * Declares a property source: a codeable, deletable, persistently subscribed object. It binds
 * either a property definition or a linked concept property source, optionally through a link
 * definition end, within a contract. Three CompleteCreate overloads mirror the three ways of
 * building one, and Update takes all three parts at once. Per-contract entries are reached through
 * ContractPropertySources and GetContractPropertySource.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    #region Interface IPropertySource

    /// <summary>
    /// Свойство-источник.
    /// </summary>
    public interface IPropertySource : IAbsoluteCodeableApiObject, IPersistentSubscriber, IDeleteable, IDeleteableWithPreparing, IObjectWithCalculatableRight, IAbleToHaveId
    {
        IPropertySourceData Data { get; }
        IContract OwnerContract { get; }

        IPropertyDefinition Definition { get; set; }
        ILinkDefinitionEnd LinkDefinitionEnd { get; set; }
        Guid BigHash { get; set; }

        string Description { get; }
        int Hash { get; set; }

        /// <summary>
        /// Состояние источника
        /// </summary>
        PropertySourceState PropertyState { get; set; }
        IModelCollection<IContractPropertySource> ContractPropertySources { get; }

        IEnumerable<IContract> CustomizedConcept { get; }
        IConceptPropertySource LinkedConceptPropertySource { get; set; }
        bool IsLinked { get; }

        /// <summary>
        /// Each overload matches the inputs of one CreatePropertySource overload in the search
        /// registry. These are a property definition, a property definition with a link definition
        /// end, or a linked concept property source with a link definition end.
        /// </summary>
        void CompleteCreate(IPropertyDefinition propertyDefinition);
        void CompleteCreate(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd);
        void CompleteCreate(IConceptPropertySource linkedConceptPropertySource, ILinkDefinitionEnd linkDefinitionEnd);
        
        bool HasValues();
        IPropertySource GetLastPropertySource();
        IPropertyDefinition GetPropertyDefinition();
        void Update(IPropertyDefinition propertyDefinition, ILinkDefinitionEnd linkDefinitionEnd, IConceptPropertySource linkedConceptPropertySource);
        /// <summary>
        /// Returns a PropertySourceState, the same type as PropertyState and as the state passed to
        /// the registry when a source is created.
        /// </summary>
        PropertySourceState GetState();
        IContractPropertySource GetContractPropertySource(IContract contract);
    }

    #endregion
}
