/*
 * Holds a set property value as a null flag and a list of strings. Both are read through
 * RequestData and written only by SetValue on a matching meta index. Byte encoding, equality and
 * ordering are handed to SetValueTools and SetPropertyValueData.EqualData, so this value and
 * freshly built set data are compared by the same logic.
 */
namespace Welletec.Polynom.Api.Objects;

using System;

using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common;
using global::Polynom.Values;

internal class SetPropertyValue : PropertyValue, ISetPropertyValue, IEquatable<SetPropertyValue>
{
    private bool _isNull;
    private IList<string>? _values;

    public SetPropertyValue(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public override bool IsNull => RequestData(Meta.SetPropertyValue.IsNull, ref _isNull);
    public IList<string> Values => RequestData(Meta.SetPropertyValue.Values, ref _values)!;

    public override IPropertyValueData ToValueData()
    {
        // Pairs the inherited Definition with Values through the same constructor the definition
        // uses when it creates new data.
        return new SetPropertyValueData(Definition, Values);
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.SetPropertyValue.IsNull.Match(index))
        {
            _isNull = (bool)value;
        }
        else if (Meta.SetPropertyValue.Values.Match(index))
        {
            _values = (IList<string>)value;
        }
        else
        {
            return false;
        }

        return true;
    }

    public bool Equals(SetPropertyValue? other)
    {
        return other != null && SetPropertyValueData.EqualData(this, other);
    }

    public override byte[] ToBytes()
    {
        return SetValueTools.GetBytes(this);
    }

    /// <summary>
    /// Each read wraps every string in a new EnumItem and returns a fresh array, so repeated reads
    /// repeat the work.
    /// </summary>
    public IList<EnumItem> SetItems => Values.Select(t => new EnumItem(t)).ToArray();

    protected override bool InnerEquals(IPropertyValueData? other)
    {
        return SetPropertyValueData.EqualData(this, other as ISetPropertyValueData);
    }

    protected override int InnerCompare(object? other)
    {
        // A null other reaches Compare as null, while any object that is not an ISetValue throws
        // on the cast.
        return SetValueTools.Compare(this, (ISetValue)other);
    }
}
