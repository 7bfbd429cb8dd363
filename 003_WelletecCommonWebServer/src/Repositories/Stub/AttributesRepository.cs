/*
 * Implements IAttributesRepository with no stored attributes: every name lookup reports absence
 * (false or null), and both list queries return a new empty list on each call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.Server.Repositories.DataModels;
using Attribute = Welletec.Common.Web.Server.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Server.Repositories.Stub;

internal partial class AttributesRepository : IAttributesRepository
{
    public AttributesRepository()
    {
    }

    public Task<bool> ExistsAsync(string name, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }

    public Task<Attribute?> ReadAsync(string name, CancellationToken cancellationToken)
    {
        return Task.FromResult<Attribute?>(null);
    }

    /// <summary>
    /// Null is the absent result here, matching ReadAsync's null for the same name.
    /// </summary>
    public Task<int?> ReadApplicabilityAsync(string name, CancellationToken cancellationToken)
    {
        return Task.FromResult<int?>(null);
    }

    public Task<List<Attribute>> ReadAllAsync(CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Attribute>());
    }

    /// <summary>
    /// The applicability argument is ignored; no filter is applied because nothing is stored.
    /// </summary>
    public Task<List<Attribute>> ReadAllByApplicabilityAsync(byte applicability, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Attribute>());
    }
}
