/*
 * Turns every measure entity in the registry into one XML string. The root MNatureCol holds an
 * options block that lists the unit attribute names, then one MNature element per entity in name
 * order. Each MNature element contains the basic unit followed by the derived units. Most derived
 * units export a numeric FromBasicFactor. Units whose Code appears in a fixed list export from/to
 * formula strings instead, with FromBasicFactor set to "0". Numbers are formatted in the current
 * culture and any commas are turned into periods. Any failure during export surfaces as a
 * MeasurementsException.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Exceptions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Export
{
    public class MeasurementExportWriter : IMeasurementExportWriter
    {
        private readonly IMeasurementsModelRegistry _registry;
        private readonly XmlWriterSettings _xmlWriterSettings;
        private readonly List<string> _derivedIdsFormula;
        /// <summary>
        /// One unit of the measured quantity is converted to the basic unit; the result becomes the
        /// number used in the multiply/divide formulas.
        /// </summary>
        private const int CurrentValueMeasurement = 1;

        private const string FahrenheitCode = "VFE757593494A42C293A0B4B512A1273F";
        private const string MillimeterPerMinuteCode = "V42AE643ED5CB4562BF75A4A39CEDCCA4";

        public MeasurementExportWriter(IMeasurementsModelRegistry registry)
        {
            // Codes of the derived units that are exported as formulas rather than as a factor.
            // Matching is exact and case-sensitive, so these strings must equal the uppercase
            // "V"+Id codes that the units carry.
            _derivedIdsFormula = new List<string>
            {
                "V9B570A3948DC40E7BFC231A7528C44A2",
                "VFE552E312F7E4C40B7E618E12E0256CB",
                "VE44608BFB2D7487A9A2DC6E8342F564E",
                "V9ABD2130AB854B4D84017917F3FB1CA5",
                "V6A066FE7FD1A484D9B8D90E57555CBF2",
                "V6CCE0789073E4F76B5275E3D41C68F53",
                "V51B0C2B118EE4DA2AA1400CEE45692F5",
                "V52E64884B02A4053BE0C708EC8E87113",
                "VB18B2DD6AA224C5AA6C65B7F1DB5F448",
                "V309072E9B168416A8EF20A060848266F",
                "VDEDC94FF4BFE4568AD8C414EF7306069",
                "V61127F40F9144AF19B28BCD29E84F1CE",
                "V519C61DA6E8D4C1794FE979D9CFBE72B",
                "V564DFA5C491E462A9DD89A5DFB648DD8",
                MillimeterPerMinuteCode,
                "V5A9C4CAD0C8C4533BC260CC8692A38FE",
                FahrenheitCode,
                "VF97CA790892348EB90ECC7775C10ED04"
            };
            _registry = registry;
            // The output is indented, encoded as UTF-8, keeps each element's attributes on one
            // line, and has no XML declaration.
            _xmlWriterSettings = new XmlWriterSettings()
            {
                Indent = true,
                Encoding = Encoding.UTF8,
                NewLineOnAttributes = false,
                OmitXmlDeclaration = true
            };
        }

        /// <summary>
        /// Entities are sorted by Name so the output order stays the same between runs. The XML is
        /// written into a memory stream and read back as text before the stream is disposed.
        /// </summary>
        public string ExportMeasurementToXml()
        {
            try
            {
                var measureEntities = _registry.AllMeasureEntities
                                                 .OrderBy(measureEntity => measureEntity.Name)
                                                 .ToList();
                using var ms = new MemoryStream();

                using (var writer = XmlWriter.Create(ms, _xmlWriterSettings))
                {
                    writer.WriteStartElement("MNatureCol");
                    WriteOptions(writer);

                    foreach (var measureEntity in measureEntities)
                    {
                        WriteMNature(writer, measureEntity);
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    // Flush pushes the buffered XML into the stream, and rewinding to position 0
                    // lets ReadToEnd return the whole document; if the position stayed at the end,
                    // the result would be empty.
                    ms.Position = 0;

                    using var reader = new StreamReader(ms, Encoding.UTF8);
                    return reader.ReadToEnd();
                }
            }

            catch (System.Exception)
            {
                throw new MeasurementsException(StringResources.MeasureEntityFailedExportToXml);
            }
        }

        /// <summary>
        /// Writes an empty nature element and a unit element with four attribute descriptors, each
        /// pairing a name with a Russian display name. These names are the same attribute names
        /// WriteUnit emits for OKEI and letter codes. WriteFullEndElement writes an explicit
        /// closing tag instead of a self-closing one.
        /// </summary>
        private void WriteOptions(XmlWriter writer)
        {
            writer.WriteStartElement("options");
            writer.WriteStartElement("nature");
            writer.WriteEndElement();
            writer.WriteStartElement("unit");

            var attributeNamePairs = new Dictionary<string, string>
            {
                { "OKEICode", "Код по ОКЕИ" },
                { "OKEIIntDesignation", "Международное обозначение по ОКЕИ" },
                { "LetterCode", "Национальное буквенное обозначение" },
                { "IntLetterCode", "Международное буквенное обозначение" }
            };

            foreach (var pair in attributeNamePairs)
            {
                writer.WriteStartElement("attribute");
                writer.WriteAttributeString("name", pair.Key);
                writer.WriteAttributeString("displayName", pair.Value);
                writer.WriteFullEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// The entity's Code is used as its ID. The MUnitCol element is always written, and is left
        /// empty when the entity has no units.
        /// </summary>
        private void WriteMNature(XmlWriter writer, IMeasureEntity measureEntity)
        {
            writer.WriteStartElement("MNature");
            WriteAttributeWithDefault(writer, "ID", measureEntity.Code);
            WriteAttributeWithDefault(writer, "Name", measureEntity.Name);
            WriteAttributeWithDefault(writer, "Description", SafeToPlainText(measureEntity.Description));

            writer.WriteStartElement("MUnitCol");
            var measureUnits = measureEntity.Units;
            if (measureUnits != null && measureUnits.Any())
            {
                // First throws when no unit is flagged basic, which aborts the whole export. If
                // several units are flagged basic, only the first is written, because the loop
                // below skips every basic unit.
                var basicMeasureUnit = measureUnits.First(measureUnit => measureUnit.IsBasic);
                WriteUnit(writer, basicMeasureUnit, "BasicUnit");

                foreach (var measureUnit in measureUnits)
                {
                    if (!measureUnit.IsBasic)
                        WriteUnit(writer, measureUnit, "DerivedUnit");
                }
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Every attribute is always written; a null value becomes an empty string, so the element
        /// shape does not vary between units.
        /// </summary>
        private void WriteUnit(XmlWriter writer, IMeasureUnit measureUnit, string elementName)
        {
            var (fromBasicFactor, fromBasicFormula, toBasicFormula) = FillingBasicFormula(measureUnit);

            writer.WriteStartElement(elementName);

            WriteAttributeWithDefault(writer, "ID", measureUnit.Code);
            WriteAttributeWithDefault(writer, "Name", measureUnit.Name);
            WriteAttributeWithDefault(writer, "Description", SafeToPlainText(measureUnit.Description));
            WriteAttributeWithDefault(writer, "Designation", measureUnit.Designation);
            WriteAttributeWithDefault(writer, "FromBasicFactor", fromBasicFactor);
            WriteAttributeWithDefault(writer, "FromBasicFormula", fromBasicFormula);
            WriteAttributeWithDefault(writer, "ToBasicFormula", toBasicFormula);
            WriteAttributeWithDefault(writer, "OKEICode", measureUnit.CodeOkei);
            WriteAttributeWithDefault(writer, "OKEIIntDesignation", measureUnit.InternationalDesignationOkei);
            WriteAttributeWithDefault(writer, "LetterCode", measureUnit.LiteralDesignation);
            WriteAttributeWithDefault(writer, "IntLetterCode", measureUnit.InternationalLiteralDesignation);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns one of three shapes: ("0", "", "") for the basic unit, formulas for listed
        /// codes, or just the factor otherwise. For example, a kilobyte with factor 1/1024 exports
        /// "0.0009765625" and empty formulas.
        /// </summary>
        private (string FromBasicFactor, string FromBasicFormula, string ToBasicFormula) FillingBasicFormula(IMeasureUnit unit)
        {
            if (unit.IsBasic)
                return ("0", string.Empty, string.Empty);

            var fromBasicFactor = unit.FromBasicFactor;

            if (IsFormula(unit.Code))
                return ProcessFormulaMeasureUnit(unit, fromBasicFactor);

            return (FormatFromBasicFactor(fromBasicFactor), string.Empty, string.Empty);
        }

        /// <summary>
        /// Null or empty codes are never formulas. Otherwise this is an exact, case-sensitive
        /// lookup in the fixed list.
        /// </summary>
        public bool IsFormula(string idDerivedUnit)
        {
            if (string.IsNullOrEmpty(idDerivedUnit))
                return false;

            return _derivedIdsFormula.Contains(idDerivedUnit);
        }

        /// <summary>
        /// Builds the formulas from three sources: the value of one unit expressed in the basic
        /// unit, the unit's FromBasicOffset, and two special codes. Every path returns "0" as the
        /// factor, so importers must rely on the formula strings alone.
        /// </summary>
        private (string fromBasicFactor, string fromBasicFormula, string toBasicFormula) ProcessFormulaMeasureUnit(
                                                                                                                IMeasureUnit measureUnit,
                                                                                                                double fromBasicFactor)
        {
            var fromBasicFormula = string.Empty;
            var toBasicFormula = string.Empty;

            var basicUnitValue = measureUnit.ConvertToBasicUnit(CurrentValueMeasurement);
            var (fromFormula, toFormula, absBasicValue) = GetFormulaSymbols(basicUnitValue);

            var fromBasicOffset = measureUnit.FromBasicOffset;

            // With no offset, a unit worth 60 basic units gives fromBasic "/60" and toBasic "*60".
            // The millimetre-per-minute code instead uses its own FromBasicFactor f, giving "*f"
            // and "/f".
            if (fromBasicOffset == 0)
            {
                if (IsMillimeterPerMinuteUnit(measureUnit.Code))
                {
                    fromBasicFormula = FillingFromBasicFormulaForMillimeterPerMinute(fromBasicFactor);
                    toBasicFormula = FillingToBasicFormulaForMillimeterPerMinute(fromBasicFactor);
                }
                else
                {
                    fromBasicFormula = FillingFromBasicFormula(fromFormula, absBasicValue);
                    toBasicFormula = FillingToBasicFormula(toFormula, absBasicValue);
                }

                return ("0", fromBasicFormula, toBasicFormula);
            }
            
            // For the Fahrenheit code, a factor of 1.8 and an offset of 32 give fromBasic
            // "*1.8+32". The toBasic multiplier is derived from converting 1 unit and dividing by
            // (1 - offset).
            if (IsFahrenheitUnit(measureUnit.Code))
            {
                fromBasicFormula = FillingFromBasicFormulaForFahrenheit(fromBasicFactor, fromBasicOffset);
                toBasicFormula = FillingToBasicFormulaForFahrenheit(measureUnit, fromBasicOffset);

                return ("0", fromBasicFormula, toBasicFormula);
            }
            else
            {
                // Other offset units are exported as a pure shift by the offset value, using the
                // additive symbols chosen from the sign of the offset.
                var fromBasicOffsetValue = ConvertDoubleToString(System.Math.Abs(fromBasicOffset));
                // For example, an offset of -10 gives fromBasic "-10" and toBasic "+10"; an offset
                // of 273.15 gives "+273.15" and "-273.15".
                var shiftFromFormula = fromBasicOffset < 0 ? "-" : "+";
                var shiftToFormula = fromBasicOffset < 0 ? "+" : "-";
                fromBasicFormula = FillingFromBasicFormula(shiftFromFormula, fromBasicOffsetValue);
                toBasicFormula = FillingToBasicFormula(shiftToFormula, fromBasicOffsetValue);

                return ("0", fromBasicFormula, toBasicFormula);
            }
        }

        /// <summary>
        /// The sign is read from the formatted text. For example, -2.5 gives ("+", "-", "2.5"),
        /// while 60 gives ("/", "*", "60") for the multiplicative case.
        /// </summary>
        private (string fromFormula, string toFormula, string absBasicValue) GetFormulaSymbols(double basicUnitValue)
        {
            var basicValue = ConvertDoubleToString(basicUnitValue);

            if (basicValue.StartsWith("-"))
                return ("+", "-", basicValue.TrimStart('-'));

            else if (basicValue.StartsWith("+"))
                return ("-", "+", basicValue.TrimStart('+'));

            return ("/", "*", basicValue);
        }

        private string FillingFromBasicFormula(string fromBasicFormulaSymbol, string basicUnitValue)
        {
            var fromBasicFormula = $"{fromBasicFormulaSymbol}{basicUnitValue}";
            return ReplaceCommasWithPeriods(fromBasicFormula);
        }

        private string FillingToBasicFormula(string toBasicFormulaSymbol, string basicUnitValue)
        {
            var toBasicFormula = $"{toBasicFormulaSymbol}{basicUnitValue}";
            return ReplaceCommasWithPeriods(toBasicFormula);
        }

        private string FillingFromBasicFormulaForFahrenheit(double fromBasicFactor, double fromBasicOffset)
        {
            var fromBasicFormula = $"*{fromBasicFactor}+{fromBasicOffset}";
            return ReplaceCommasWithPeriods(fromBasicFormula);
        }

        private string FillingToBasicFormulaForFahrenheit(IMeasureUnit measureUnit, double fromBasicOffset)
        {
            // The offset appears both in the subtraction and in the divisor that produces the
            // multiplier, so both formulas stay tied to the same offset value.
            var fromBasicFactor = measureUnit.ConvertToBasicUnit(1) / (1 - fromBasicOffset);
            var toBasicFormula = $"(Param-{fromBasicOffset})*{fromBasicFactor}";
            return ReplaceCommasWithPeriods(toBasicFormula);
        }

        private string FillingFromBasicFormulaForMillimeterPerMinute(double fromBasicFactor)
        {
            var fromBasicFormula = $"*{fromBasicFactor}";
            return ReplaceCommasWithPeriods(fromBasicFormula);
        }

        private string FillingToBasicFormulaForMillimeterPerMinute(double fromBasicFactor)
        {
            var toBasicFormula = $"/{fromBasicFactor}";
            return ReplaceCommasWithPeriods(toBasicFormula);
        }

        /// <summary>
        /// Numbers are formatted with the current culture, which may use a decimal comma; this
        /// normalizes the decimal separator, for example "0,125" becomes "0.125".
        /// </summary>
        private string ReplaceCommasWithPeriods(string value)
        {
            return value.Replace(",", ".");
        }

        /// <summary>
        /// This is reached only after IsFormula has confirmed the code is non-empty, so Equals is
        /// never called on null here; the comparison is exact and case-sensitive.
        /// </summary>
        private bool IsFahrenheitUnit(string unitCode)
        {
            return unitCode.Equals(FahrenheitCode);
        }

        private bool IsMillimeterPerMinuteUnit(string unitCode)
        {
            return unitCode.Equals(MillimeterPerMinuteCode);
        }

        private string FormatFromBasicFactor(double value)
        {
            var formattedValue = ConvertDoubleToString(value);
            return ReplaceCommasWithPeriods(formattedValue);
        }

        private string ConvertDoubleToString(double value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Replaces a null value with the default so that the attribute is still written.
        /// </summary>
        private void WriteAttributeWithDefault(XmlWriter writer, string name, string value, string defaultValue = "")
        {
            writer.WriteAttributeString(name, value ?? defaultValue);
        }

        /// <summary>
        /// Descriptions are stored as RTF. This converts them to trimmed plain text, and null,
        /// empty or text-less input yields the default.
        /// </summary>
        private string SafeToPlainText(string rtfString, string defaultValue = "")
        {
            if (string.IsNullOrEmpty(rtfString))
                return defaultValue;

            var textString = RtfValueTools.ToPlainText(rtfString);

            return string.IsNullOrEmpty(textString) ? defaultValue : textString.Trim();
        }
    }
}
