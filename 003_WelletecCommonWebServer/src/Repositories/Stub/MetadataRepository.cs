using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Server.Repositories.Stub;

internal partial class MetadataRepository : IMetadataRepository
{
    private readonly ReadOnlyDictionary<string, string> _Data;

    public MetadataRepository()
    {
        _Data = new ReadOnlyDictionary<string, string>(new Dictionary<string, string>()
        {
            { "Version", "1.0.0.0" }
        });
    }

    public async Task<bool> ExistsAsync(string name, CancellationToken cancellationToken)
    {
        return await Task.FromResult(_Data.ContainsKey(name));
    }

    public Task<string?> ReadAsync(string name, CancellationToken cancellationToken)
    {
        // TryGetValue leaves value null for an unknown name, so the result is null rather than an
        // exception.
        _Data.TryGetValue(name, out var value);

        return Task.FromResult(value);
    }
}
