/*
 * Declares read-only data for a plain enumeration value held as a string.
 */
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api;

public interface IEnumPropertyValueData : IPropertyValueData, Common.Values.EnumValue.IEnumValue
{
    string Value { get; }
}
