/*
 * Kinds of file method; None is 0, so a field of this type that was never set holds None.
 */
namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Types;

public enum FileMethodTypes
{
    None,

    Blob,

    BlobWithEvents
}
