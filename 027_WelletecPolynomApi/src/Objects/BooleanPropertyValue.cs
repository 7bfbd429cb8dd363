/*
 * Boolean property value object: Value is fetched through RequestData into a cached field,
 * SetValue fills that field when the incoming index matches, and equality, ordering and byte
 * conversion are delegated to the shared BooleanPropertyValueData and BooleanValueTools helpers.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using IBooleanValue = Welletec.Polynom.Common.Values.Boolean.IBooleanValue;
using BooleanValueTools = Welletec.Polynom.Common.Values.Boolean.BooleanValueTools;

namespace Welletec.Polynom.Api.Objects;

internal class BooleanPropertyValue: PropertyValue, IBooleanPropertyValue
{
    public BooleanPropertyValue( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }

    private bool _value;
    public bool Value => RequestData(Meta.BooleanPropertyValue.Value, ref _value);

    public override IPropertyValueData ToValueData()
    {
        return new BooleanPropertyValueData(Definition, Value);
    }

    protected override bool SetValue( byte index, object value )
    {
        // Base-class members are tried first; only an unmatched index reaches the boolean Value
        // check, and false tells the caller that nothing here matched.
        if( base.SetValue( index, value ) ) 
            return true;
        if( Meta.BooleanPropertyValue.Value.Match( index ) )
        {
            _value = (bool)value;
            return true;
        }

        return false;
    }

    public override byte[] ToBytes()
    {
        return BooleanValueTools.GetBytes( this );
    }

    #region IEquatable<BooleanPropertyValue> Members

    public bool Equals( BooleanPropertyValue other )
    {
        return other != null && BooleanPropertyValueData.EqualData( this, other );
    }

    #endregion

    #region CompareAndEqual override members

    protected override bool InnerEquals( IPropertyValueData other )
    {
        return BooleanPropertyValueData.EqualData( this, other as IBooleanPropertyValueData );
    }

    protected override int InnerCompare( object other )
    {
        // The cast throws InvalidCastException when other is not an IBooleanValue.
        return BooleanValueTools.Compare( this, (IBooleanValue)other );
    }

    #endregion
}
