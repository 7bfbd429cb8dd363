/*
 * Wraps a meta-information object with one operation: it sends a mixed comparison type through
 * ProxyClient and turns the returned integer list into a set of property types.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Objects
{
    internal class FullMetaInformation : ApiObject, IFullMetaInformation
    {
        public FullMetaInformation(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public ISet<PropertyType> GetAvailableForMixedComparingTypes(PropertyMixedComparisonType mixedComparisonType)
        {
            var result = ProxyClient.Execute<IList<int>, IFullMetaInformation>(this, Meta.FullMetaInformation.GetAvailableForMixedComparingTypesByMixedComparisonType, (int)mixedComparisonType);
            var set = new HashSet<PropertyType>();
            // Each int is cast to PropertyType and added to a HashSet, so duplicates collapse: a
            // result of [3, 3, 5] yields two entries.
            foreach (var other in result.Select(i => (PropertyType)i))
            {
                set.Add(other);
            }
            return set;
        }
    }
}
