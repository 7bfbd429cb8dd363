/*
 * Keeps a set value as an array of EnumItemData in the order given. The string list and the
 * EnumItem list are rebuilt from that array on each read, and bytes, equality and ordering go to
 * SetValueTools.
 */
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values.SetValue;
using Polynom.Values;

namespace Welletec.Polynom.Api.Objects;

internal class SetPropertyValueData : PropertyValueData, ISetPropertyValueData
{
    public SetPropertyValueData(IPropertyDefinition propertyDefinition, IList<string> values) : base(
        propertyDefinition, PropertyType.Set)
    {
        // values must not be null. Its Count sizes the array, and the input order is kept,
        // duplicates included.
        EnumItemDatas = new EnumItemData[values.Count];
        int i = 0;
        foreach (string value in values)
        {
            EnumItemDatas[i] = new EnumItemData
            {
                Value = value
            };
            i++;
        }
    }

    public bool Equals(ISetPropertyValueData other)
    {
        return EqualData(this, other);
    }

    #region properties

    internal EnumItemData[] EnumItemDatas { get; }

    internal object[] SerializableEnumItemDatas => EnumItemDatas.Cast<object>().ToArray();

    /// <summary>
    /// A new list on every call, so edits to it do not change the stored items.
    /// </summary>
    public IList<string> Values => (from data in EnumItemDatas select data.Value).ToList();

    /// <summary>
    /// Values always builds a list from the array, so this is false for every constructed instance.
    /// </summary>
    public override bool IsNull => Values == null;

    public override byte[] ToBytes()
    {
        return SetValueTools.GetBytes(this);
    }

    public IList<EnumItem> SetItems => (from t in Values select new EnumItem(t)).ToArray();

    #endregion

    protected override int InnerCompare(IPropertyValueData other)
    {
        return SetValueTools.Compare(this, (ISetValue) other);
    }

    internal static bool EqualData(ISetPropertyValueData lhsData, ISetPropertyValueData rhsData)
    {
        return lhsData != null && rhsData != null && SetValueTools.Equal(lhsData, rhsData);
    }


    #region override members

    public override bool Equals(object obj)
    {
        return Equals(obj as ISetPropertyValueData);
    }

    /// <summary>
    /// Order-sensitive fold starting at 0. For values a then b, the hash is 37 * h(a) + h(b), so
    /// the same items in another order usually hash differently.
    /// </summary>
    public override int GetHashCode()
    {
        return Values?.Aggregate(
            0,
            (current, value) => 37 * current + value.GetHashCode()) ?? 0;
    }

    #endregion
}
