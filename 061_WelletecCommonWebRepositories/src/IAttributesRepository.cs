using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Attr = Welletec.Common.Web.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Repositories;

/// <summary>
/// Interface of the Attributes repository
/// </summary>
public interface IAttributesRepository
{
    /// <summary>
    /// Invokes attribute exists action.
    /// </summary>
    /// <param name="name">Attribute name</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the attribute exists flag</returns>
    Task<bool> ExistsAsync(string name, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes attribute create action.
    /// </summary>
    /// <param name="attr">Attribute</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task CreateAsync(Attr attr, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes attribute read action.
    /// </summary>
    /// <param name="name">Attribute name</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the attribute</returns>
    Task<Attr?> ReadAsync(string name, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes attribute read applicability action
    /// </summary>
    /// <param name="name">Attribute name</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the attribute applicability</returns>
    Task<int?> ReadApplicabilityAsync(string name, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes read all attributes action.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the list of attributes</returns>
    Task<List<Attr>> ReadAllAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Invokes read all attributes by applicability action.
    /// </summary>
    /// <param name="applicability">Attribute applicability</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the list of attributes</returns>
    Task<List<Attr>> ReadAllByApplicabilityAsync(byte applicability, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes attribute update action.
    /// </summary>
    /// <param name="attr">Attribute</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task UpdateAsync(Attr attr, CancellationToken cancellationToken);

    /// <summary>
    /// Invokes attribute delete action.
    /// </summary>
    /// <param name="name">Attribute name</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>Task result is the task result</returns>
    Task DeleteAsync(string name, CancellationToken cancellationToken);
}
