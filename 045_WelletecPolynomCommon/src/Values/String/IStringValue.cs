/*
 * A value holding one string, turned into bytes through ToBytes.
 */
using Welletec.Polynom.Common.Values;
using System;

namespace Welletec.Polynom.Common.Values.String
{    public interface IStringValue : IAbstractValue
    {
        string Value { get; }

    }
}
