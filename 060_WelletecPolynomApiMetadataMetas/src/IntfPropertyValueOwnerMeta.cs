/*
 * An interface meta with no members; its constructor registers nothing.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

public class IntfPropertyValueOwnerMeta : InterfaceMeta {
    public IntfPropertyValueOwnerMeta() { }
}
