/*
 * Holds a property's type, display name, comparability flag and compare operations, and
 * round-trips itself through XML text with XmlSerializer. The parameterized constructor starts
 * with an empty operation list. The parameterless one leaves every property at its default, which
 * is the form XmlSerializer needs before it fills properties from the XML.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Welletec.Polynom.Api.Objects;

namespace Welletec.Polynom.Api.Metadata.Metas;

[Serializable]
[XmlRoot]
public class PropertyDefinitionMetadata : IPropertyDefinitionMetadata
{
    #region constructors

    public PropertyDefinitionMetadata(PropertyType propertyType, string displayName, bool isComparable)
    {
        PropertyType = propertyType;
        InnerCompareOperationsMetadata = new List<CompareOperationMetadata>();
        DisplayName = displayName;
        IsComparable = isComparable;
    }

    public PropertyDefinitionMetadata()
    {
    }

    #endregion

    #region properties

    [XmlArray] public List<CompareOperationMetadata> InnerCompareOperationsMetadata { get; set; }

    public PropertyType PropertyType { get; set; }

    public bool IsComparable { get; set; }

    /// <summary>
    /// Built from InnerCompareOperationsMetadata with OfType and copied into a fresh array on each
    /// read, so edits to the returned list never reach the stored list. XmlIgnore keeps this view
    /// out of the XML, and the inner list carries the data.
    /// </summary>
    [XmlIgnore]
    public IList<ICompareOperationMetadata> CompareOperationsMetadata =>
        InnerCompareOperationsMetadata.OfType<ICompareOperationMetadata>().ToArray();

    public string DisplayName { get; set; }

    #endregion

    /// <summary>
    /// Writes into a StringBuilder through a StringWriter and reads the text before the writer is
    /// disposed. Because StringWriter reports UTF-16, the XML declaration names that encoding.
    /// </summary>
    public string ToXml()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(PropertyDefinitionMetadata));
        StringBuilder stringBuilder = new StringBuilder();
        using (StringWriter stringWriter = new StringWriter(stringBuilder))
        {
            serializer.Serialize(stringWriter, this);
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Inverse of ToXml. Malformed XML or an unexpected root element makes Deserialize throw
    /// InvalidOperationException.
    /// </summary>
    public static PropertyDefinitionMetadata FromXml(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(PropertyDefinitionMetadata));
        using (StringReader stringReader = new StringReader(xml))
        {
            return (PropertyDefinitionMetadata) serializer.Deserialize(stringReader);
        }
    }
}
