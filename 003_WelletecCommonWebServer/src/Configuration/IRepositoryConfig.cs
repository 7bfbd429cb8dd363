/*
 * Read-only repository location setting exposed to server components.
 */
namespace Welletec.Common.Web.Server.Configuration
{
    public interface IRepositoryConfig
    {
        string Location { get; } 
    }
}
