/*
 * Declares a property definition whose allowed values are a list of double items, each with an
 * optional description. Membership can be tested by value alone or by value and description
 * together. Items are added with an optional description and removed by value. A value is assigned
 * to an owner from an existing item or from prebuilt data.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;

namespace Welletec.Polynom.Api;

public interface IEnumDoublePropertyDefinition
    : IEnumWithDescriptionPropertyDefinition, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IPropertyQualifier
{
    IApiReadOnlyCollection<IEnumDoubleItem> Items { get; }
    bool Contains(double value);
    bool Contains(double value, string description);
    IEnumDoubleItem AddItem(double value, string? description = null);
    bool RemoveItem(double value);
    IEnumDoublePropertyValue AssignEnumDoublePropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumDoubleItem value);
    /// <summary>
    /// The IWideOperation overload returns nothing, unlike the two other assign overloads.
    /// </summary>
    void AssignEnumDoublePropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, IEnumDoubleItem value);
    IEnumDoublePropertyValue AssignEnumDoublePropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumDoublePropertyValueData data);
    IEnumDoublePropertyValueData CreateEnumDoublePropertyValueData(IEnumDoubleItem value);
    /// <summary>
    /// Builds the data from a raw double and a description rather than from an existing item.
    /// </summary>
    IEnumDoublePropertyValueData CreateEnumDoublePropertyValueData(double value, string description);
}
