/*
 * Declares a tree store for configuration profiles, in which nodes and parameters inside a Profile
 * are addressed by a path given as a list of strings. The node methods create, list, update and
 * delete nodes under a path, and the parameter methods do the same for ProfileParameter entries.
 * UpdateParameterValueAsync changes only the raw byte value, and ImportNodeAsync places a whole
 * ProfileNode at a path in one call.
 */
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface IProfilesRepository
{
    Task<bool> ExistsProfileAsync(Profile profile, CancellationToken cancellationToken);
    Task<bool> ExistsNodeAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    Task<bool> ExistsParameterAsync(Profile profile, List<string> path, CancellationToken cancellationToken);

    Task<List<Profile>> ReadAllProfiles(CancellationToken cancellationToken);
    Task<List<Profile>> ReadAllProfilesByProductId(Guid productId, CancellationToken cancellationToken);

    Task CreateNodeAsync(Profile profile, List<string> path, string name, CancellationToken cancellationToken);
    Task<List<string>> ReadAllNodesAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    Task UpdateNodeAsync(Profile profile, List<string> path, string name, CancellationToken cancellationToken);
    Task DeleteNodeAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    /// <summary>
    /// Takes the same path argument as DeleteNodeAsync but is named to act on all nodes there
    /// rather than one.
    /// </summary>
    Task DeleteAllNodesAsync(Profile profile, List<string> path, CancellationToken cancellationToken);

    Task CreateParameterAsync(Profile profile, List<string> path, ProfileParameter parameter, CancellationToken cancellationToken);
    Task<ProfileParameter?> ReadParameterAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    Task<List<ProfileParameter>> ReadAllParametersAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    Task UpdateParameterAsync(Profile profile, List<string> path, ProfileParameter parameter, CancellationToken cancellationToken);
    /// <summary>
    /// value is a nullable byte array, so it can be set to null; the other parameter fields go
    /// through UpdateParameterAsync.
    /// </summary>
    Task UpdateParameterValueAsync(Profile profile, List<string> path, byte[]? value, CancellationToken cancellationToken);
    Task DeleteParameterAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    Task DeleteAllParametersAsync(Profile profile, List<string> path, CancellationToken cancellationToken);

    Task ImportNodeAsync(Profile profile, List<string> path, ProfileNode node, CancellationToken cancellationToken);
}
