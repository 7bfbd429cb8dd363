/*
 * Interface metadata holding one attribute, Code, registered under its own name in the
 * constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntfCodeableMeta : InterfaceMeta
    {
        public IntfCodeableMeta()
        {
            Code = RegisterAttributeMeta(nameof(Code));
        }

        public AttributeMeta Code { get; }
    }
}
