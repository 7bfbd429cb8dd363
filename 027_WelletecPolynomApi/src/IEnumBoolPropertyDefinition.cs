/*
 * Declares a property definition whose allowed values are a list of bool items, each with an
 * optional description. Items are checked by value, or by value and description, added with an
 * optional description, and removed by value. A value is assigned to an owner from an existing
 * item or from prebuilt data.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;

namespace Welletec.Polynom.Api;

public interface IEnumBoolPropertyDefinition
    : IEnumWithDescriptionPropertyDefinition, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IPropertyQualifier
{
    IApiReadOnlyCollection<IEnumBoolItem> Items { get; }
    bool Contains(bool value);
    bool Contains(bool value, string description);
    IEnumBoolItem AddItem(bool value, string? description = null);
    bool RemoveItem(bool value);
    IEnumBoolPropertyValue AssignEnumBoolPropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumBoolItem value);
    /// <summary>
    /// This is the only assign overload here that takes an IWideOperation, and it returns nothing.
    /// </summary>
    void AssignEnumBoolPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, IEnumBoolItem value);
    IEnumBoolPropertyValue AssignEnumBoolPropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumBoolPropertyValueData data);
    IEnumBoolPropertyValueData CreateEnumBoolPropertyValueData(IEnumBoolItem value);
    /// <summary>
    /// Builds the data from a raw bool and a description rather than from an existing item.
    /// </summary>
    IEnumBoolPropertyValueData CreateEnumBoolPropertyValueData(bool value, string description);
}
