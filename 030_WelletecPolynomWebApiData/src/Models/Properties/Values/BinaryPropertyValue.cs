/*
 * Binary property value: it adds no members to RawPropertyValue and differs from it only by its
 * type tag.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

/// <inheritdoc cref="IBinaryPropertyValue"/>
public class BinaryPropertyValue : RawPropertyValue, IBinaryPropertyValue
{
    /// <summary>
    /// Конструктор.
    /// </summary>
    public BinaryPropertyValue()
    {
        // Each new instance is tagged as Binary before any caller touches it.
        Type = PropertyType.Binary;
    }
}
