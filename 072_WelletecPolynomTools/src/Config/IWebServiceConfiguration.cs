/*
 * Extends the service configuration contract with a PFX file path and its password, both readable
 * and writable.
 */
using Welletec.Polynom.Tools.Config.Service;

namespace Welletec.Polynom.Tools.Config
{
    public interface IWebServiceConfiguration : IServiceConfiguration
    {
        string PathToPfxFile { get; set; }
        string PasswordPfx { get; set; }
    }
}
