/*
 * Holds the string Value of one row property definition item. It is read with RequestData, written
 * with SendData, and mapped to and from its meta index by SetValue and GetValue.
 */
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

internal abstract class SimpleRowPropertyDefinitionItem : RowPropertyDefinitionItem, ISimpleRowPropertyDefinitionItem
{
    private string _value;

    protected SimpleRowPropertyDefinitionItem(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public string Value
    {
        get => RequestData(Meta.SimpleRowPropertyDefinitionItem.Value, ref _value);
        set => SendData(Meta.SimpleRowPropertyDefinitionItem.Value, ref _value, value);
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        if (Meta.SimpleRowPropertyDefinitionItem.Value.Match(index))
        {
            // This is a reference cast, so null is stored as null while a non-string value throws.
            _value = (string)value;
        }
        else
        {
            return false;
        }

        return true;
    }

    protected override bool GetValue(byte index, out object? value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.SimpleRowPropertyDefinitionItem.Value.Match(index))
        {
            // Returns the field as it stands without calling RequestData, so a field that was
            // never filled returns null.
            value = _value;
        }
        else
        {
            return false;
        }

        return true;
    }
}
