/*
 * Declares the contract for link definitions and their groups, the comparing condition definitions
 * attached to a link definition, and property qualifiers on condition ends. Link definitions are
 * looked up by uid, code, absolute code or definition end, and a path of named objects can be read
 * for one. A condition is created with only a name, then edited to set its code, mandatory flag,
 * operation and options. Qualifiers are added and removed through the integer id of a condition
 * definition end.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
  public interface ILinkDefinitionDataService : IBaseDataService<ILinkDefinition>
  {
    Task<ILinkDefinition> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    Task<ILinkDefinition> GetByCodeAsync(string code, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns the new group as IClassifiableObject rather than a link-definition type. The parent
    /// group is passed as an identifiable object.
    /// </summary>
    Task<IClassifiableObject> CreateLinkDefGroupAsync(string name, IIdentifiableObject parentLinkDefGroup, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes separate names for the source and destination ends, and the group that will hold the
    /// new definition.
    /// </summary>
    Task<ILinkDefinition> CreateLinkDefinitionAsync(string sourceName, string destinationName, IIdentifiableObject parentLinkDefGroup, CancellationToken cancellationToken = default);

    Task DeleteLinkDefinitionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<ILinkDefinition> GetByLinkDefinitionEndAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Along with GetByAbsoluteCodeAsync, one of only two members here whose cancellation token has
    /// no default.
    /// </summary>
    Task<bool> CheckElementExistInScopeAsync(ICheckElementExistInScopeRequest request, CancellationToken cancellationToken);

    Task<List<INamedObject>> GetLinkDefinitionPathAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<List<IComparingConditionDefinition>> GetComparingConditionDefinitionsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<List<ICompareOperationMetadata>> GetCompareOperationsMetadataAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Looks up by a code string instead of a request object, and returns named objects only.
    /// </summary>
    Task<List<INamedObject>> GetCompabilityConditionsByCodeAsync(string code, CancellationToken cancellationToken = default);

    Task<IComparingConditionDefinition> CreateComparingConditionDefinitionAsync(IIdentifiableObject linkDefinition, string name, CancellationToken cancellationToken = default);

    /// <summary>
    /// Every field, including the integer operation and options, is required on each edit, so
    /// callers must resend values they are not changing.
    /// </summary>
    Task<IComparingConditionDefinition> EditComparingConditionDefinitionAsync(IIdentifiableObject comparingConditionDefinition, string name, string code, bool isMandatory, int operation, int options, CancellationToken cancellationToken = default);

    /// <summary>
    /// Identifies the condition end by a plain int id rather than an identifiable object, and
    /// returns the added qualifier as an ISearchPropertyQualifier.
    /// </summary>
    Task<ISearchPropertyQualifier> AddPropertyQualifierAsync(int comparingConditionDefinitionEndId, IIdentifiableObject propertyQualifierIdentifier, CancellationToken cancellationToken = default);

    Task RemovePropertyQualifierAsync(int comparingConditionDefinitionEndId, IIdentifiableObject propertyQualifierIdentifier, CancellationToken cancellationToken = default);

    Task RemoveComparingConditionDefinitionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<ILinkDefinition> GetByAbsoluteCodeAsync(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken);
  }
}
