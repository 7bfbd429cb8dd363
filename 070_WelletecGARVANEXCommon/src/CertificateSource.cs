/*
 * Declares a class with no state, only a parameterless constructor.
 */
namespace Welletec.GARVANEX.Common
{
public class CertificateSource
    {
        public CertificateSource() { }

    }
}
