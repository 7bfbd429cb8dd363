namespace Welletec.Polynom.Web.Api.Data.Attributes.Types;

public enum FileMethodIOTypes
{
    Upload,
    Download
}
