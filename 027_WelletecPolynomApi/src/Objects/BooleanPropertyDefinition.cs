/*
 * Defines boolean-typed properties: it builds BooleanPropertyValueData objects, assigns them to
 * owners directly or as part of a wide operation, and converts values to and from the
 * ApiPropValueData wire form. Every path to ApiPropValueData goes through the static
 * BooleanToData, which tags the raw bool with PropertyType.Boolean and an empty hash.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Boolean = Welletec.Polynom.Common.Values.Boolean;

namespace Welletec.Polynom.Api.Objects;

internal class BooleanPropertyDefinition : PropertyDefinition,
    IBooleanPropertyDefinition
{
    public BooleanPropertyDefinition( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }

    public IBooleanPropertyValue AssignBooleanPropertyValue( IPropertyValueOwner owner, IContract contract, bool value )
    {
        return (IBooleanPropertyValue)AssignPropertyValue( owner, contract, CreateBooleanPropertyValueData( value ) );
    }

    public void AssignBooleanPropertyValue( IWideOperation wideOperation, IPropertyValueOwner owner, IContract contract,
        bool value )
    {
        // A null wide operation falls back to an immediate single assignment, whose returned value
        // is dropped; otherwise the value is converted to ApiPropValueData and queued on the wide
        // operation.
        if(wideOperation == null)
            AssignBooleanPropertyValue( owner, contract, value );
        else
            AssignPropertyValueWide( wideOperation, this, owner, contract, BooleanToData( value ) );
    }

    public IBooleanPropertyValue AssignBooleanPropertyValue( IPropertyValueOwner owner, IContract contract,
        IBooleanPropertyValueData data )
    {
        return (IBooleanPropertyValue)AssignPropertyValue( owner, contract, data );
    }

    public IBooleanPropertyValueData CreateBooleanPropertyValueData( bool value )
    {
        return new BooleanPropertyValueData(this, value);
    }

    public override ApiPropValueData ToApiPropValueDataSerialize( IPropertyValueData propertyValue )
    {
        // A null value serializes to null rather than to a false entry; any non-null value must
        // implement Boolean.IBooleanValue or the cast throws InvalidCastException.
        if(propertyValue == null)
            return null;
        return BooleanToData( ( (Boolean.IBooleanValue)propertyValue ).Value );
    }

    public ApiPropValueData BooleanToData( bool value )
    {
        return BooleanToData( CreateBooleanPropertyValueData( value ) );
    }

    public static ApiPropValueData BooleanToData( IBooleanPropertyValueData booleanPropertyValueData )
    {
        return new ApiPropValueData( PropertyType.Boolean, Common.Values.ValueHash.EmptyHash,
            booleanPropertyValueData.Value );
    }

    public override IPropertyValueData GetDefaultPropertyValueData()
    {
        return new BooleanPropertyValueData(this, false);
    }

    public override IPropertyValueData ToApiPropValueDataDeserializeInternal( object propertyValue )
    {
        // Unboxing requires a boxed bool; a null or other-typed object throws.
        return CreateBooleanPropertyValueData( (bool)propertyValue );
    }
}
