/*
 * Describes a concept in a tree of concepts. It has one settable SuperConcept, direct SubConcepts,
 * and collections and sets of all sub- and super-concepts, and it offers kind-of checks against
 * another concept. Property sources, group appointments, clones, contract property sources and
 * structure security data are all model collections. Link roles follow an ensure, get and remove
 * pattern, and appointed-concept data can be moved by position and direction after a can-move
 * check.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
    /// <summary>
    /// Combines link, owner and property-owner scope roles with storage, identity, subscription,
    /// naming, coding, description, conflict and deletion capabilities; it is also an IContract and
    /// an IDefinition.
    /// </summary>
    public interface IConcept : ILinkScope, IOwnerScope, IPropertyOwnerScope, IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, IAbleToDie, IAbleToHaveId, IAbleToHaveConflict, IInNeedToCompleteCreate, IDeleteableWithPreparing, IObjectWithCalculatableRight, Contracts.IContract, Definitions.IDefinition, ILocateableApiObject, ICodeableApiObject, IHavingSiblings, IStringAttributeOwner, IPersistentPublisher, IDeleteable, IAbsoluteCodeableApiObject, IAbleToHaveDescription, IAbleToHaveName, IAbleToHaveChangeableName
    {
        IConceptData Data { get; }

        /// <summary>
        /// Settable int value next to the absolute code, which itself is refreshed through
        /// UpdateAbsoluteCode below.
        /// </summary>
        int AbsCodeHash { get; set; }

        bool IsHidden { get; set; }

        ConceptOptions Options { get; set; }

        IModelCollection<IConceptPropertySource> ConceptPropertySources { get; }

        IModelCollection<IPropertySource> PropertySources { get; }

        /// <summary>
        /// AllSubConcepts and AllSuperConcepts are model collections, while SelfAndAllSubConcepts
        /// and SelfAndAllSuperConcepts below are ISet values.
        /// </summary>
        IModelCollection<IConcept> AllSubConcepts { get; }

        IModelCollection<IConcept> AllSuperConcepts { get; }

        /// <summary>
        /// Holds IAppointedConcept entries, the same type that EnsureRoleConceptAppointing and
        /// GetAppointedConcept return; ConceptAppointing and Appointers both hold IConceptAppointer
        /// items.
        /// </summary>
        IModelCollection<IAppointedConcept> AppointedConceptData { get; }

        IModelCollection<IConceptClonedImpl> ClonedConceptImpls { get; }

        IModelCollection<IConceptAppointer> ConceptAppointing { get; }

        IModelCollection<IConceptAppointer> Appointers { get; }

        IConceptManager ConceptManager { get; }

        IModelCollection<IContractPropertySource> StoredContractPropertySources { get; }

        /// <summary>
        /// Both sides of the link to structure securities: the IStructureConceptSecurity link
        /// objects here and the IStructureSecurityStorable records in StructureSecurity below.
        /// </summary>
        IModelCollection<IStructureConceptSecurity> ConceptSecurityData { get; }

        IModelCollection<IStructureSecurityStorable> StructureSecurity { get; }

        IModelCollection<IConcept> SubConcepts { get; }

        IReadOnlyList<IStatisticItem> Statistic { get; }

        /// <summary>
        /// SuperConcept is the only settable parent link; SubConcepts is read-only, and
        /// IncludeSubConcept and ExcludeSubConcept change its membership.
        /// </summary>
        IConcept SuperConcept { get; set; }

        ISet<IConcept> SelfAndAllSubConcepts { get; }

        ISet<IConcept> SelfAndAllSuperConcepts { get; }

        /// <summary>
        /// Each ensure, get and remove trio handles one link role: Ensure returns the link object
        /// for the given item, Get looks it up, and Remove reports its outcome as a bool. Sub- and
        /// super-concept links use IConceptToConcept.
        /// </summary>
        IConceptToConcept EnsureRoleAllSubConcepts(IConcept obj);

        IConceptToConcept GetRoleAllSubConcepts(IConcept obj);

        bool RemoveRoleAllSubConcepts(IConcept obj);

        IConceptToConcept EnsureRoleAllSuperConcepts(IConcept obj);

        IConceptToConcept GetRoleAllSuperConcepts(IConcept obj);

        bool RemoveRoleAllSuperConcepts(IConcept obj);

        /// <summary>
        /// Appointing links are IAppointedConcept objects keyed by IConceptAppointer.
        /// </summary>
        IAppointedConcept EnsureRoleConceptAppointing(IConceptAppointer obj);

        IAppointedConcept GetRoleConceptAppointing(IConceptAppointer obj);

        bool RemoveRoleConceptAppointing(IConceptAppointer obj);

        /// <summary>
        /// The property-source role offers Ensure and Get, with no Remove in this contract.
        /// </summary>
        IConceptPropertySource EnsureRoleConceptPropertySource(IPropertySource obj);

        IConceptPropertySource GetRoleConceptPropertySource(IPropertySource obj);

        /// <summary>
        /// Structure security links are IStructureConceptSecurity objects keyed by
        /// IStructureSecurityStorable, mirroring EnsureRoleSecurityConcept on the storable, which
        /// is keyed by IConcept.
        /// </summary>
        IStructureConceptSecurity EnsureRoleStructureSecurity(IStructureSecurityStorable obj);

        IStructureConceptSecurity GetRoleStructureSecurity(IStructureSecurityStorable obj);

        bool RemoveRoleStructureSecurity(IStructureSecurityStorable obj);

        void ExcludeSubConcept(IConcept concept);

        void IncludeSubConcept(IConcept concept);

        /// <summary>
        /// IsSubFor, IsSuperFor and IsKindOf each compare this concept with another one, while
        /// IsOwnConcept and IsSpecialConcept are parameterless checks on this concept alone.
        /// </summary>
        bool IsSubFor(IConcept other);

        bool IsOwnConcept();

        void RefreshDictionaries();

        void UpdateAbsoluteCode();

        /// <summary>
        /// Проверяет возможность сдвинуть оформление понятия <paramref name="position"/> <paramref name="direction" />.
        /// </summary>
        /// <param name="position">Текущая позиция.</param>
        /// <param name="direction">Выбранное направление.</param>
        /// <returns><see langword="true" />, если оформление понятия может быть сдвинуто <paramref name="position"/> <paramref name="direction" />.</returns>
        bool AppointedConceptDataCanMove(int position, Direction direction);

        /// <summary>
        /// Сдвигает оформление понятия <paramref name="position"/> <paramref name="direction" /> в соответствии с указанной позицией и направлением.
        /// </summary>
        /// <param name="position">Текущая позиция.</param>
        /// <param name="direction">Выбранное направление.</param>
        /// <returns><see langword="true" />, оформление понятия сдвинуто <paramref name="position"/> <paramref name="direction" />.</returns>
        bool AppointedConceptDataMove(int position, Direction direction);

        /// <summary>
        /// Maps one IConceptPropertySource to another, named for the source it is inherited from.
        /// </summary>
        IConceptPropertySource GetInheritedFromConceptPropertySource(IConceptPropertySource conceptPropertySource);

        /// <summary>
        /// A single property source can be looked up from a customized IPropertySource or a
        /// definition code string. An IPropertyDefinition or a CoreObjectIdentifier of a definition
        /// gives an enumerable instead.
        /// </summary>
        IConceptPropertySource GetConceptPropertySource(IPropertySource customizedPropertySource);

        IEnumerable<IConceptPropertySource> GetConceptPropertySources(IPropertyDefinition propertyDefinition);

        bool IsSpecialConcept();

        bool IsSuperFor(IConcept other);

        /// <summary>
        /// Two overloads create a sub-concept, one with an explicit Guid id and one without; the
        /// code defaults to null in both.
        /// </summary>
        IConcept CreateSubConcept(Guid id, string name, string code = null);

        IConcept CreateSubConcept(string name, string code = null);

        IEnumerable<IConceptPropertySource> GetConceptPropertySources(CoreObjectIdentifier propertyDefinitionId);

        /// <summary>
        /// Returns the IAppointedConcept of this concept for the given IGroup.
        /// </summary>
        IAppointedConcept GetAppointedConcept(IGroup group);

        bool IsKindOf(IConcept otherConcept);

        IConceptPropertySource GetConceptPropertySource(string propertyDefinitionCode);

        /// <summary>
        /// Returns IPropertyOwnerScopeItem entries from the given collection, with a
        /// ScopeTemporaryCacheInformation passed alongside.
        /// </summary>
        IEnumerable<IPropertyOwnerScopeItem> ContainsByRealized(System.Collections.Generic.ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation);

        void ClearSubForAndSuperForCaches();

        /// <summary>
        /// Deletion variant named for taking sub-concepts along, next to the deletion inherited
        /// from IDeleteable and IDeleteableWithPreparing.
        /// </summary>
        void DeleteWithSubConcepts();
    }
}
