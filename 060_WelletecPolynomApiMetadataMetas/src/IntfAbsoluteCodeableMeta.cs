/*
 * Interface metadata holding one attribute, AbsoluteCode, registered under its own name in the
 * constructor with the default member type.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntfAbsoluteCodeableMeta : InterfaceMeta
    {
        public IntfAbsoluteCodeableMeta()
        {
            AbsoluteCode = RegisterAttributeMeta(nameof(AbsoluteCode));
        }

        public AttributeMeta AbsoluteCode { get; }
    }
}
