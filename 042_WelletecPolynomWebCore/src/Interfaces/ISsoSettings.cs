/*
 * Declares a settings contract with a settable availability flag and URL.
 */
namespace Welletec.Polynom.Web.Core.Interfaces
{
    public interface ISsoSettings
    {
        bool Available { get; set; }

        string Url { get; set; } 
    }
}
