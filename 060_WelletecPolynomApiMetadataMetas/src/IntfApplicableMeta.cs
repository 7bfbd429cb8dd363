/*
 * Interface metadata holding one attribute, Applicability, registered under its own name in the
 * constructor.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class IntfApplicableMeta : InterfaceMeta
    {
        public IntfApplicableMeta()
        {
            Applicability = RegisterAttributeMeta(nameof(Applicability));
        }

        public AttributeMeta Applicability { get; }
    }
}
