/*
 * Immutable bundle of a property's type, its value data and a hash of that value. All three are
 * set once in the constructor, with no checks.
 */
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.DataContract.Objects
{
    public class ApiPropValueData
    {
        public ApiPropValueData(PropertyType propertyType, ValueHash hash, object valueData) 
        {
            PropertyType = propertyType;
            ValueData = valueData;
            Hash = hash;
        }

        public PropertyType PropertyType { get; }

        public object ValueData { get; }

        public ValueHash Hash { get; }
    }
}
