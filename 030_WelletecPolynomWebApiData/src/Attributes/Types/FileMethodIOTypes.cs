/*
 * Direction of a file method; Upload is 0, so it is the default value.
 */
namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Types;

public enum FileMethodIOTypes
{
    Upload,
    Download
}
