/*
 * A comparable value holding one int, turned into bytes through ToBytes.
 */
using System;

namespace Welletec.Polynom.Common.Values.Integer
{
    public interface IIntegerValue : IAbstractValue, IComparable
    {
        int Value { get; }

    }
}
