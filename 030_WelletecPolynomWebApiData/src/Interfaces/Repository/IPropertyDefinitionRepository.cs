/*
 * Declares operations on property definitions: lookup by uid, code or absolute code, listing by
 * group, create, update and delete, editing of value items and columns, moving between groups, and
 * a usage report. Definitions are addressed either by an int id with an IdentifiableObjectType or
 * by an IIdentifiableObject. Apart from the uid and code lookups, each method requires a
 * cancellation token.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;

public interface IPropertyDefinitionRepository : IRepository<INamedObject>
{
    Task<IPropertyDefinition> GetByUidAsync(string uid, CancellationToken cancellationToken = default);
    Task<IPropertyDefinition> GetByCodeAsync(string code, CancellationToken cancellationToken = default);
    Task<List<IPropertyDefinition>> GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken);
    /// <summary>
    /// measureEntityId is nullable, so a definition can be created without a measure entity;
    /// groupId and typeId place it.
    /// </summary>
    Task<IPropertyDefinition> CreateAsync(int groupId, IdentifiableObjectType typeId, string name, string description,
     string code, int? measureEntityId, CancellationToken cancellationToken);
    /// <summary>
    /// Unlike CreateAsync, this takes a nullable PropertyType, and it locates the definition by
    /// objectId together with typeId.
    /// </summary>
    Task<IPropertyDefinition> UpdateAsync(int objectId, IdentifiableObjectType typeId, PropertyType? type, string name, string description, string code,
     int? measureEntityId, CancellationToken cancellationToken);
    Task DeleteAsync(IIdentifiableObject propertyDefinitionId, CancellationToken cancellationToken);
    /// <summary>
    /// An item is described by four nullable value slots (string, integer, double and bool) plus a
    /// description; RemoveItemAsync takes the same slots, without the description, to name the item
    /// to drop.
    /// </summary>
    Task AddItemAsync(IIdentifiableObject identifier, string stringValue, int? integerValue, double? doubleValue, bool? boolValue,
     string description, CancellationToken cancellationToken);
    Task RemoveItemAsync(IIdentifiableObject identifier, string stringValue, int? integerValue, double? doubleValue, bool? boolValue,
     CancellationToken cancellationToken);
    Task AddColumnAsync(IIdentifiableObject identifier, IIdentifiableObject columnIdentifier, CancellationToken cancellationToken);
    Task RemoveColumnAsync(IIdentifiableObject identifier, IIdentifiableObject columnIdentifier, CancellationToken cancellationToken);
    Task UpdateColumnAsync(IUpdateColumnRequest request, CancellationToken cancellationToken);
    /// <summary>
    /// Reports whether MoveToGroupAsync may proceed for the same object and group; the interface
    /// does not force calling it first.
    /// </summary>
    Task<bool> CanMoveToGroupAsync(IIdentifiableObject objectIdentifier, int groupId, CancellationToken cancellationToken);
    Task MoveToGroupAsync(IIdentifiableObject objectIdentifier, int groupId, CancellationToken cancellationToken);
    Task<IPropertyDefinitionUsage> GetPropertyDefinitionUsageAsync(int objectId, IdentifiableObjectType typeId,
     CancellationToken cancellationToken);
    Task<IPropertyDefinition> GetByAbsoluteCodeAsync(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken);
}
