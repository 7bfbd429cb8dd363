/*
 * A date-time value with a UseTime flag. System.DateTime is fully named because the namespace is
 * also DateTime.
 */
using System;

namespace Welletec.Polynom.Common.Values.DateTime
{
    public interface IDateTimeValue : IAbstractValue
    {
        System.DateTime Value { get; }
        bool UseTime { get; }

    }
}
