/*
 * Binary property value object whose only added behaviour is turning its definition and raw Value,
 * inherited from RawPropertyValue, into a BinaryPropertyValueData snapshot.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Api.Objects;

internal class BinaryPropertyValue : RawPropertyValue, IBinaryPropertyValue
{
    public BinaryPropertyValue( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }

    public override IPropertyValueData ToValueData()
    {
        return new BinaryPropertyValueData(Definition, Value);
    }
}
