/*
 * Declares a plain enumeration property definition that builds on the simple row definition rather
 * than the described-enum one. Items are added from a single string. A value is assigned from a
 * string or from prebuilt data, and only the IWideOperation overload returns nothing.
 */
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api;

public interface IEnumPropertyDefinition
    : ISimpleRowPropertyDefinition, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IPropertyQualifier
{
    IApiReadOnlyCollection<IEnumPropertyDefinitionItem> Items { get; }
    IEnumPropertyDefinitionItem AddItem(string item);
    IEnumPropertyValue AssignEnumPropertyValue(IPropertyValueOwner owner, IContract? contract, string value);
    void AssignEnumPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, string value);
    IEnumPropertyValue AssignEnumPropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumPropertyValueData data);
    IEnumPropertyValueData CreateEnumPropertyValueData(string value);
}
