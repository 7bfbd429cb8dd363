/*
 * A value holding one bool, turned into bytes through ToBytes.
 */
using System;

namespace Welletec.Polynom.Common.Values.Boolean
{
    public interface IBooleanValue : IAbstractValue
    {
        bool Value { get; }

    }
}
