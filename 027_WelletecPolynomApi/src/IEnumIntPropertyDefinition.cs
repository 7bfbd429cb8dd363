/*
 * Declares a property definition whose allowed values are a list of int items, each with an
 * optional description. Items are checked by value, or by value and description, added with an
 * optional description, and removed by value. A value is assigned to an owner from an existing
 * item or from prebuilt data.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Api;

public interface IEnumIntPropertyDefinition
    : IEnumWithDescriptionPropertyDefinition, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IPropertyQualifier
{
    IApiReadOnlyCollection<IEnumIntItem> Items { get; }
    bool Contains(int value);
    bool Contains(int value, string description);
    IEnumIntItem AddItem(int value, string? description = null);
    bool RemoveItem(int value);
    IEnumIntPropertyValue AssignEnumIntPropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumIntItem value);
    /// <summary>
    /// This is the only assign overload here that takes an IWideOperation, and it returns nothing.
    /// </summary>
    void AssignEnumIntPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, IEnumIntItem value);
    IEnumIntPropertyValue AssignEnumIntPropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumIntPropertyValueData data);
    IEnumIntPropertyValueData CreateEnumIntPropertyValueData(IEnumIntItem value);
    /// <summary>
    /// Builds the data from a raw int and a description rather than from an existing item.
    /// </summary>
    IEnumIntPropertyValueData CreateEnumIntPropertyValueData(int value, string description);
}
