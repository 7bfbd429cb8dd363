/*
 * Serializes the measurement model held by the registry into an XML string and rebuilds entities
 * and units from such a string. GetXml walks AllMeasureEntities and writes one measureEntity
 * element per entity, with that entity's units nested inside it. The entity's basic unit is tagged
 * basicMeasureUnit instead of measureUnit. CreateData reads the XML forward only and attaches each
 * unit element to the most recently read entity element, so units must come after their entity.
 * Both methods use the same tag constants, so renaming one changes the format on both sides.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;
using Welletec.Polynom.Common;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Deployment.Import
{
  public class MeasureExportImport
  {
    /// <summary>
    /// The registry is where GetXml gets the entities to export and where CreateData creates
    /// entities and units.
    /// </summary>
    public MeasureExportImport(IMeasurementsModelRegistry registry)
    {
      Registry = registry;
      // GetXml writes this value into the root element's ver attribute; CreateData does not read
      // it back.
      Version = "2";
    }

    public IMeasurementsModelRegistry Registry { get; private set; }

    public string Version { get; private set; }

    #region tags

    /// <summary>
    /// GetXml and CreateData share these element and attribute names, so renaming one makes that
    /// value unreadable in XML written earlier.
    /// </summary>
    internal const string tagMeasurements = "measurements";
    internal const string tagVersion = "ver";
    internal const string tagMeasureEntity = "measureEntity";
    internal const string tagMeasureUnit = "measureUnit";
    internal const string tagBasicMeasureUnit = "basicMeasureUnit";
    internal const string tagMeasurePresentation = "measurePresentation";
    internal const string tagName = "name";
    internal const string tagId = "id";
    internal const string tagDescription = "description";
    internal const string tagCode = "code";
    internal const string tagDesignation = "designation";
    internal const string tagFromBasic = "fromBasic";
    internal const string tagFromBasicFactor = "fromBasicFactor";
    internal const string tagFromBasicOffset = "fromBasicOffset";
    internal const string tagToBasicFactor = "toBasicFactor";
    internal const string tagToBasicOffset = "toBasicOffset";
    internal const string tagCodeOkei = "codeOkei";
    internal const string tagInternationalDesignationOkei = "internationalDesignationOkei";
    internal const string tagInternationalLiteralDesignation = "internationalLiteralDesignation";
    internal const string tagLiteralDesignation = "literalDesignation";
    #endregion

    private void AddAttribute(StringBuilder builder, string tag, string value)
    {
      // HtmlEncode escapes quotes, ampersands and angle brackets so the value cannot end the
      // double-quoted attribute early; for example, a"b becomes a&quot;b.
      builder.AppendFormat(" {0}=\"{1}\"", tag, System.Net.WebUtility.HtmlEncode(value));
    }

    private void AddDescription(StringBuilder builder, IMeasureElement element)
    {
      // A description child element is written only when the plain description is non-empty.
      var description = element.GetPlainDescription();
      if (!string.IsNullOrEmpty(description))
      {
        builder.AppendFormat("<{0}>{1}</{0}>", tagDescription, System.Net.WebUtility.HtmlEncode(description));
      }
    }

    /// <summary>
    /// The whole document is built in memory as one string, with no XML declaration and no
    /// whitespace between elements.
    /// </summary>
    public string GetXml()
    {
      var sb = new StringBuilder();
      sb.AppendFormat("<{0} {1}=\"{2}\">", tagMeasurements, tagVersion, Version);
      foreach (var entity in this.Registry.AllMeasureEntities)
      {
        // узел 
        sb.AppendFormat("<{0}", tagMeasureEntity);
        this.AddAttribute(sb, tagId, entity.Id.ToString());
        this.AddAttribute(sb, tagName, entity.Name);
        this.AddAttribute(sb, tagCode, entity.Code);
        // Entity descriptions come from GetPlainDescription, while unit descriptions below go
        // through RtfToPlainText, so both are exported as plain text.
        this.AddAttribute(sb, tagDescription, entity.GetPlainDescription());
        sb.Append(">");
        foreach (var item in entity.Units)
        {
          var name = tagMeasureUnit;
          // This is a reference comparison against BasicUnit, and the tag it selects is how
          // CreateData later restores the entity's BasicUnit.
          if (item == entity.BasicUnit) name = tagBasicMeasureUnit;
          sb.AppendFormat("<{0}", name);
          this.AddAttribute(sb, tagId, item.Id.ToString());
          this.AddAttribute(sb, tagName, item.Name);
          this.AddAttribute(sb, tagCode, item.Code);
          this.AddAttribute(sb, tagDesignation, item.Designation);
          this.AddAttribute(sb, tagFromBasic, item.FromBasic ? "1" : "0");
          // G17 with the invariant culture writes enough digits to round-trip any double and
          // always uses a dot; for example, 0.1 is written as 0.10000000000000001 and parses back
          // to exactly 0.1.
          this.AddAttribute(sb, tagFromBasicFactor, item.FromBasicFactor.ToString("G17", CultureInfo.InvariantCulture));
          this.AddAttribute(sb, tagFromBasicOffset, item.FromBasicOffset.ToString("G17", CultureInfo.InvariantCulture));
          this.AddAttribute(sb, tagToBasicFactor, item.ToBasicFactor.ToString("G17", CultureInfo.InvariantCulture));
          this.AddAttribute(sb, tagToBasicOffset, item.ToBasicOffset.ToString("G17", CultureInfo.InvariantCulture));
          this.AddAttribute(sb, tagCodeOkei, item.CodeOkei);
          this.AddAttribute(sb, tagInternationalDesignationOkei, item.InternationalDesignationOkei);
          this.AddAttribute(sb, tagInternationalLiteralDesignation, item.InternationalLiteralDesignation);
          this.AddAttribute(sb, tagLiteralDesignation, item.LiteralDesignation);
          this.AddAttribute(sb, tagDescription, RtfValueTools.RtfToPlainText(item.Description));
          sb.Append(">");
          // Units are written as empty elements with an explicit closing tag, and all their data
          // lives in the attributes.
          sb.AppendFormat("</{0}>", name);
        }
        sb.AppendFormat("</{0}>", tagMeasureEntity);
      }
      sb.AppendFormat("</{0}>", tagMeasurements);
      return sb.ToString();
    }

    public void CreateData(string xml)
    {
      IMeasureEntity entity = null;
      // The string is parsed as a whole document, and reader[name] returns null for an absent
      // attribute, which the steps below rely on.
      var reader = new XmlTextReader(xml, XmlNodeType.Document, null);
      // With no resolver, external resources such as DTDs referenced by the XML are not fetched.
      reader.XmlResolver = null;
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Name == tagMeasureEntity)
          {
            // The Guid constructor throws if the id attribute is missing or malformed, which stops
            // the import at that element after earlier objects have already been created.
            entity = this.Registry.CreateMeasureEntity(new Guid(reader[tagId]), reader[tagName]);
            entity.Name = reader[tagName];
            entity.Description = reader[tagDescription];
            entity.Code = reader[tagCode];
          }
          else if (reader.Name == tagMeasureUnit || reader.Name == tagBasicMeasureUnit)
          {
            // entity is the measureEntity element read most recently; a unit that appears before
            // any entity gets null here.
            var unit = this.Registry.CreateMeasureUnit(new Guid(reader[tagId]), reader[tagName], entity);
            if (reader.Name == tagBasicMeasureUnit)
            {
              // The basic unit is set before the unit's other properties are filled in.
              entity.BasicUnit = unit;
            }
            unit.Name = reader[tagName];
            unit.Code = reader[tagCode];
            unit.Designation = reader[tagDesignation];
            unit.Description = reader[tagDescription];
            // Any value other than "1", including a missing attribute, gives false.
            unit.FromBasic = (reader[tagFromBasic] == "1");
            // fromBasicFactor and fromBasicOffset are required, because Replace is called on the
            // attribute value and fails when it is null. Replacing a comma first lets values
            // written with a comma decimal separator load; for example, "1,5" parses as 1.5.
            unit.FromBasicFactor = double.Parse(reader[tagFromBasicFactor].Replace(',', '.'), CultureInfo.InvariantCulture);
            unit.FromBasicOffset = double.Parse(reader[tagFromBasicOffset].Replace(',', '.'), CultureInfo.InvariantCulture);
            // ToBasicFactor and ToBasicOffset keep their defaults when the attributes are absent.
            if (reader[tagToBasicFactor] != null)
              unit.ToBasicFactor = double.Parse(reader[tagToBasicFactor].Replace(',', '.'), CultureInfo.InvariantCulture);
            if (reader[tagToBasicOffset] != null)
              unit.ToBasicOffset = double.Parse(reader[tagToBasicOffset].Replace(',', '.'), CultureInfo.InvariantCulture);
            // These string attributes are copied as read, so a missing one sets the property to
            // null.
            unit.CodeOkei = reader[tagCodeOkei];
            unit.InternationalDesignationOkei = reader[tagInternationalDesignationOkei];
            unit.InternationalLiteralDesignation = reader[tagInternationalLiteralDesignation];
            unit.LiteralDesignation = reader[tagLiteralDesignation];
          }
        }
      }
    }

    public void ValidateData()
    {
    }

    public string GetXmlData()
    {
      // Returns the text of the embedded resource MeasurementsData.xml from this assembly; this
      // class does not pass it to CreateData itself.
      return ResourceExtractor.GetTextResource(Assembly.GetExecutingAssembly(), "MeasurementsData.xml");
    }
  }
}
