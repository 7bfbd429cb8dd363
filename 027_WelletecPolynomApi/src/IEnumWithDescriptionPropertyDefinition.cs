/*
 * Declares the untyped base that the bool, double, int and string described-enum definitions
 * extend, so item values here are passed as object. Items are matched by value, or by value and
 * description, added with an optional description, and removed by value. Assignment takes an item
 * or prebuilt data, and only the overload with an IWideOperation returns nothing.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;

namespace Welletec.Polynom.Api;

public interface IEnumWithDescriptionPropertyDefinition
    : IRowPropertyDefinition, ICodeableApiObject, IAbsoluteCodeableApiObject, IBaseGroupMember, IPropertyQualifier
{
    IApiReadOnlyCollection<IEnumWithDescriptionItem> Items { get; }
    bool Contains(object value);
    bool Contains(object value, string description);
    IEnumWithDescriptionItem AddItem(object value, string? description = null);
    bool RemoveItem(object value);

    IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(
        IPropertyValueOwner owner, IContract? contract, IEnumWithDescriptionItem value);
    void AssignEnumWithDescriptionPropertyValue(
        IWideOperation wideOperation, IPropertyValueOwner owner, IContract? contract, IEnumWithDescriptionItem value);
    IEnumWithDescriptionPropertyValue AssignEnumWithDescriptionPropertyValue(
        IPropertyValueOwner owner, IContract? contract, IEnumWithDescriptionPropertyValueData data);
    IEnumWithDescriptionPropertyValueData CreateEnumWithDescriptionPropertyValueData(IEnumWithDescriptionItem value);
}
