/*
 * Describes a scope derived from a left and a right scope plus a link option. Create builds it and
 * attaches the proxy client. GetObjectData then sends either just its type and id, or the full
 * arguments needed to build it.
 */
using System.Collections.Generic;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Api.Objects;

internal class DynamicPropertyOwnerScope : PropertyOwnerScope
{
    private readonly IPropertyOwnerScope _leftScope;
    private readonly LinkedWithOptions _options;
    private readonly IPropertyOwnerScope _rightScope;
    private readonly ObjectType _scopeType;

    protected DynamicPropertyOwnerScope(IPropertyOwnerScope leftScope, IPropertyOwnerScope rightScope,
        ApiObjectMeta meta,
        IObjectIdGenerator objectIdGenerator, LinkedWithOptions options = LinkedWithOptions.Any) : base(meta,
        objectIdGenerator.GetNextObjectId((int)meta.ObjectType))
    {
        _leftScope = leftScope;
        _rightScope = rightScope;
        _scopeType = meta.ObjectType;
        _options = options;
    }

    /// <summary>
    /// An existing scope needs only its type and identifier. Otherwise a four-item list goes out in
    /// fixed order: left operand, right operand, type code, option code. Both operands must be
    /// ApiObject or the cast throws.
    /// </summary>
    protected override ApiObjectData GetObjectData()
    {
        if (IsExists)
            return new ApiObjectData(_scopeType, Identifier);

        return new ApiObjectData(_scopeType, Identifier, new List<object>
        {
            GetStrongApiEntity((ApiObject)_leftScope),
            GetStrongApiEntity((ApiObject)_rightScope),
            (int)_scopeType,
            (int)_options
        });
    }

    public static IPropertyOwnerScope Create(IProxyClient proxyClient, IPropertyOwnerScope leftScope, IPropertyOwnerScope rightScope, ApiObjectMeta meta, LinkedWithOptions options = LinkedWithOptions.Any)
    {
        // The constructor draws a fresh id for the meta's object type from the session's
        // generator, so each call uses up an id. The proxy client is attached only after
        // construction.
        var scope = new DynamicPropertyOwnerScope(leftScope, rightScope, meta, proxyClient.Session.ObjectIdGenerator, options);
        scope.InnerSetProxyClient(proxyClient);
        return scope;
    }
}
