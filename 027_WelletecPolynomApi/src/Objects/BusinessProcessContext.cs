/*
 * Abstract business process context base that only forwards its metadata and object id to
 * ApiObject.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects;

internal abstract class BusinessProcessContext : ApiObject, IBusinessProcessContext
{
    protected BusinessProcessContext( ApiObjectMeta apiObjectMeta, int objectId ) : base( apiObjectMeta, objectId )
    {
    }
}
