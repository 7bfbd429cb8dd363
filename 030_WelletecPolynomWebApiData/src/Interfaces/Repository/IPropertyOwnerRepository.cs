/*
 * Declares reads and writes on property owners and their property values. Owners are fetched by a
 * uid request or a location string, either whole or through property, group or linked-property
 * requests. Values are written as plain, linked, formula or external-formula values. Formula
 * re-evaluation exists for a group and for a single element, and own properties and own concepts
 * can be added or removed in batches.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.PropertyOwner;

public interface IPropertyOwnerRepository : IRepository<IProperty>
{
    Task<IPropertyOwnerResponse> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);
    Task<IPropertyOwnerResponse> GetByLocationAsync(string location, CancellationToken cancellationToken = default);
    Task<IPropertyResponse> GetPropertyAsync(IGetPropertyRequest request, CancellationToken cancellationToken = default);
    Task<IPropertyOwnerResponse> GetPropertiesAsync(IGetPropertiesRequest request, CancellationToken cancellationToken = default);
    Task<IGetPropertiesByGroupResponse> GetByGroupAsync(IGetPropertiesByGroupRequest request, CancellationToken cancellationToken = default);
    Task<IPropertyResponse> GetLinkedPropertyPreviewAsync(IGetLinkedPropertyRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns the tile image as a string inside a Task, like the other members, although the name
    /// has no Async suffix.
    /// </summary>
    Task<string> GetTileImage(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task<string> GetBinaryContentFileNameAsync(IGetPropertyRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// The group variant returns nothing, while ReevaluateElementFormulasAsync returns an
    /// IPropertyOwnerResponse.
    /// </summary>
    Task ReevaluateGroupFormulasAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task<IPropertyOwnerResponse> ReevaluateElementFormulasAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task SetPropertyValuesAsync(ISetPropertyValuesRequest request, CancellationToken cancellationToken = default);
    Task SetLinkedPropertyValuesAsync(ISetLinkedPropertyValuesRequest request, CancellationToken cancellationToken = default);
    Task SetFormulaPropertyValuesAsync(ISetFormulaPropertyValueRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the other setters, this one returns an IPropertyResponse.
    /// </summary>
    Task<IPropertyResponse> SetExternalFormulaAsync(ISetExternalFormulaRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// The four batch methods below take no default cancellation token. Both additions share
    /// IAddManyToRequest, while each removal has its own request type.
    /// </summary>
    Task RemoveManyOwnPropertiesAsync(IRemoveManyOwnPropertiesRequest request, CancellationToken cancellationToken);
    Task AddManyOwnPropertiesAsync(IAddManyToRequest request, CancellationToken cancellationToken);
    Task RemoveManyOwnConceptsAsync(IRemoveManyOwnConceptsRequest request, CancellationToken cancellationToken);
    Task AddManyOwnConceptsAsync(IAddManyToRequest request, CancellationToken cancellationToken);
}
