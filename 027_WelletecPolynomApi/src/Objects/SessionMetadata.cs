/*
 * Exposes session metadata as an API object and answers property-definition lookups by passing the
 * requested property type to the proxy client.
 */
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    internal class SessionMetadata : ApiObject, ISessionMetadata
    {
        /// <summary>
        /// Builds an instance with object id 0 and the caller's state instead of a caller-supplied
        /// meta and id.
        /// </summary>
        internal SessionMetadata(ObjectState state) : base(Meta.Meta.SessionMetadata, 0)
        {
            State = state;
        }

        public SessionMetadata(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        public IPropertyDefinitionMetadata GetPropertyDefinitionMetadata(PropertyType propertyType)
        {
            return ProxyClient.GetPropertyDefinitionMetadata(propertyType);
        }
    }
}
