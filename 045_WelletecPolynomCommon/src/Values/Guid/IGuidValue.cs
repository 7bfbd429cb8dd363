/*
 * A value holding a Guid. System.Guid is fully named because the namespace is also Guid.
 */
using System;

namespace Welletec.Polynom.Common.Values.Guid
{
    public interface IGuidValue : IAbstractValue
    {
        System.Guid Value { get; }

    }
}
