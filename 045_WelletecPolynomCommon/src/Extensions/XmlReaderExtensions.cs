/*
 * Tests whether an XmlReader sits on the start tag or end tag of an element, matching its
 * qualified name exactly.
 */
using System.Xml;

namespace Welletec.Polynom.Common.Extensions;

public static class XmlReaderExtensions
{
    public static bool IsStartOf(this XmlReader reader, string name)
    {
        return reader.NodeType == XmlNodeType.Element && reader.Name == name;
    }

    public static bool IsEndOf(this XmlReader reader, string name)
    {
        return reader.NodeType == XmlNodeType.EndElement && reader.Name == name;
    }
}
