/*
 * Declares asynchronous storage for profile trees. Inside a Profile, nodes and parameters are
 * addressed by a path given as a list of strings, and each can be checked, created, listed,
 * updated and deleted, one at a time or in bulk. A parameter value can be replaced on its own as
 * raw bytes, and a whole ProfileNode can be imported under a path. ReadAllProfiles and
 * ReadAllProfilesByProductId return tasks even though their names lack the Async suffix.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories;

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
    /// Bulk deletion also takes a path, so its scope is limited to what lies under that path rather
    /// than to the whole profile.
    /// </summary>
    Task DeleteAllNodesAsync(Profile profile, List<string> path, CancellationToken cancellationToken);

    Task CreateParameterAsync(Profile profile, List<string> path, ProfileParameter parameter, CancellationToken cancellationToken);
    Task<ProfileParameter> ReadParameterAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    Task<List<ProfileParameter>> ReadAllParametersAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    Task UpdateParameterAsync(Profile profile, List<string> path, ProfileParameter parameter, CancellationToken cancellationToken);
    /// <summary>
    /// Writes just the value bytes, whereas UpdateParameterAsync takes a whole ProfileParameter.
    /// </summary>
    Task UpdateParameterValueAsync(Profile profile, List<string> path, byte[] value, CancellationToken cancellationToken);
    Task DeleteParameterAsync(Profile profile, List<string> path, CancellationToken cancellationToken);
    Task DeleteAllParametersAsync(Profile profile, List<string> path, CancellationToken cancellationToken);

    Task ImportNodeAsync(Profile profile, List<string> path, ProfileNode node, CancellationToken cancellationToken);
}
