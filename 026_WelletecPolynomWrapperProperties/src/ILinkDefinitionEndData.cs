/*
 * Declares one end of a link definition, carrying codes, multiplicity, options and naming
 * alongside compatibility conditions, a scope-restriction condition, a join-point count and
 * scopes. It refers back to its link definition, lists links and property sources, and relates to
 * scopes through ILinkDefinitionEndScopeData association objects.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public interface ILinkDefinitionEndData : ILocationableObjectData, IAbleToHaveIdData, IAbleToHaveCodeData, IAbleToHaveAbsoluteCodeData, IHavingSiblingsData, IPersistentPublisherData, IAbleToHaveDescriptionData, IAbleToHaveNameData
    {
        string InnerCode {get; set;}

        LinkDefinitionEndMultiplicity Multiplicity {get; set;}

        LinkDefinitionEndOptions Options {get; set;}

        string RefersAs {get; set;}


        ICoreObjectWrapperCollection<ICompatibilityConditionData> CompatibilityConditions {get;}

        IComplexConditionData ComplexConditionForScopesRestriction {get; set;}

        ICoreObjectWrapperCollection<IPropertySourceData> InPropertySources {get;}

        /// <summary>
        /// IJoinPointsCountData.LinkDefinitionEnd holds the reverse reference.
        /// </summary>
        IJoinPointsCountData JoinPointsCount {get; set;}

        ILinkDefinitionData LinkDefinition {get; set;}

        ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData> LinkDefinitionEndScopeData {get;}

        ICoreObjectWrapperCollection<ILinkData> Links {get;}

        ICoreObjectWrapperCollection<IScopeData> Scopes {get;}

        /// <summary>
        /// Ensure, Get and Remove are keyed by a scope; the returned association carries its own
        /// LinkDefinitionEndScopeOptions value.
        /// </summary>
        ILinkDefinitionEndScopeData EnsureRoleScopes(IScopeData obj);
        ILinkDefinitionEndScopeData GetRoleScopes(IScopeData obj);
        bool RemoveRoleScopes(IScopeData obj);
    }
}
