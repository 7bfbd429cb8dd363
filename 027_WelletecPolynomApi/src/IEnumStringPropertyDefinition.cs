/*
 * Declares a property definition whose allowed values are a list of string items, each with an
 * optional description. Membership can be tested by value alone or by value and description
 * together. Items are added with an optional description and removed by value. A value is assigned
 * to an owner from an existing item or from prebuilt data.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;

namespace Welletec.Polynom.Api;

public interface IEnumStringPropertyDefinition
    : IEnumWithDescriptionPropertyDefinition, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IPropertyQualifier
{
    IApiReadOnlyCollection<IEnumStringItem> Items { get; }
    bool Contains(string value);
    bool Contains(string value, string description);
    IEnumStringItem AddItem(string value, string? description = null);
    bool RemoveItem(string value);
    IEnumStringPropertyValue AssignEnumStringPropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumStringItem value);
    /// <summary>
    /// The IWideOperation overload returns nothing, unlike the two other assign overloads.
    /// </summary>
    void AssignEnumStringPropertyValue(IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, IEnumStringItem value);
    IEnumStringPropertyValue AssignEnumStringPropertyValue(IPropertyValueOwner owner, IContract? contract, IEnumStringPropertyValueData data);
    IEnumStringPropertyValueData CreateEnumStringPropertyValueData(IEnumStringItem value);
    /// <summary>
    /// Builds the data from a raw string and a description rather than from an existing item.
    /// </summary>
    IEnumStringPropertyValueData CreateEnumStringPropertyValueData(string value, string description);
}
