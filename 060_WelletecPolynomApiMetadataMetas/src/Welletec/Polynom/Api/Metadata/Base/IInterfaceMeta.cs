/*
 * Exposes an interface's metadata as three separate mutable lists of attribute, collection and
 * operation descriptions.
 */
using Welletec.Polynom.Api.Metadata.Metas;

using System.Collections.Generic;

namespace Welletec.Polynom.Api.Metadata.Base
{
    public interface IInterfaceMeta
    {
        IList<AttributeMeta> AttributeMetas { get; }

        IList<CollectionMeta> CollectionMetas { get; }

        IList<OperationMeta> OperationMetas { get; }
    }
}
