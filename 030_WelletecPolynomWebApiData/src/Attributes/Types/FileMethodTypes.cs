namespace Welletec.Polynom.Web.Api.Data.Attributes.Types;

public enum FileMethodTypes
{
    None,

    Blob,

    BlobWithEvents
}
