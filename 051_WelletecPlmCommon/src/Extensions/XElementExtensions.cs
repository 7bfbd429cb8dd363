/*
 * Helpers for reading and writing XML attributes with LINQ to XML that tolerate null input.
 */
using System.Xml.Linq;

namespace Welletec.Plm.Common.Extensions;

public static class XElementExtensions
{
    /// <summary>
    /// Returns null when the element is null or lacks the attribute.
    /// </summary>
    public static string AttributeValue(this XElement element, XName name) =>
    element?.Attribute(name)?.Value;

    public static bool TrySetAttribute(this XElement element, XName name, XAttribute attr)
    {
        if (attr is not null)
        {
            // Only the source attribute's value is copied, under the given name rather than the
            // source's own name.
            element.SetAttributeValue(name, attr.Value);
            return true;
        }
        return false;
    }

    public static bool TrySetAttribute(this XElement element, XName name, object value)
    {
        // The check makes a null value a no-op that returns false, because SetAttributeValue with
        // null would remove an existing attribute.
        if (value is not null)
        {
            element.SetAttributeValue(name, value);
            return true;
        }
        return false;
    }
}
