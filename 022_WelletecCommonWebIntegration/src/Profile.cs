using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Integration;

/// <summary>
/// The profile of one product (and, with a user id, of one user) on the Common web server: nodes and
/// parameters addressed by their path, read and written through <see cref="ProfilesClient"/> (/api/profiles).
/// </summary>
public sealed class Profile
{
    private readonly ProfilesClient _Client;

    public Profile(ProfilesClient client, Guid productId, Guid? userId = null)
    {
        _Client = client;
        ProductId = productId;
        UserId = userId;
    }

    public Guid ProductId { get; }

    public Guid? UserId { get; }

    /// <summary>The parameters stored under the node at <paramref name="path"/>.</summary>
    public ProfileParameterSet GetParameterSet(params string[] path) => new(this, [.. path]);

    internal Task<bool> ExistsNodeAsync(List<string> path, CancellationToken cancellationToken) =>
        _Client.ExistsNodeAsync(Request(path), cancellationToken);

    internal Task<bool> ExistsParameterAsync(List<string> path, CancellationToken cancellationToken) =>
        _Client.ExistsParameterAsync(Request(path), cancellationToken);

    internal async Task<List<ProfileParameter>> GetParametersAsync(List<string> path, CancellationToken cancellationToken) =>
        (await _Client.GetParametersAsync(Request(path), cancellationToken))?.Select(item => new ProfileParameter(item)).ToList();

    internal async Task<ProfileParameter> CreateParameterAsync(List<string> path, ProfileParameterDto parameter, CancellationToken cancellationToken)
    {
        await _Client.CreateParameterAsync(ParameterRequest(path, parameter), cancellationToken);
        return new ProfileParameter(parameter);
    }

    internal async Task<ProfileParameter> EnsureParameterAsync(List<string> path, ProfileParameterDto parameter, CancellationToken cancellationToken)
    {
        await _Client.EnsureParameterAsync(ParameterRequest(path, parameter), cancellationToken);
        var stored = await _Client.GetParameterAsync(Request([.. path, parameter.Name]), cancellationToken);
        return new ProfileParameter(stored ?? parameter);
    }

    internal Task DeleteParameterAsync(List<string> path, CancellationToken cancellationToken) =>
        _Client.DeleteParameterAsync(Request(path), cancellationToken);

    internal Task DeleteParametersAsync(List<string> path, CancellationToken cancellationToken) =>
        _Client.DeleteParametersAsync(Request(path), cancellationToken);

    private ProfilesRequestDto Request(List<string> path) => new() { ProductId = ProductId, UserId = UserId, Path = path };

    private ProfilesParameterRequestDto ParameterRequest(List<string> path, ProfileParameterDto parameter) =>
        new() { ProductId = ProductId, UserId = UserId, Path = path, Parameter = parameter };
}
