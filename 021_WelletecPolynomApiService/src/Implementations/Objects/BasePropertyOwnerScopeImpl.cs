/*
 * Operation dispatch shared by property-owner scopes; it handles no index and returns false for
 * every call.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal static class BasePropertyOwnerScopeImpl
{
    public static bool ExecuteOperation(IPropertyOwnerScopeImpl scopeImpl, SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        return false;
    }
}
