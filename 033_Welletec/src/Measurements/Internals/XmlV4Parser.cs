/*
 * Turns measurements XML in the nature/units/natures layout into a MeasurementsDto, with the same
 * flow as the MNature-based parser. Options are read first into nature and unit attribute
 * catalogues, which ParseNatures, ParseNature and ParseUnit then consult to decide which extra XML
 * attributes to keep. All units of a nature sit in one units element and are marked basic by an
 * isBasic attribute, so a nature can hold several basic units or none. Top-level natures need an
 * ID and a basic unit, while nested ones need only an ID. No state is kept between calls.
 */
using Welletec.Measurements.DataModels;
using System.Globalization;
using System.Xml.Linq;

namespace Welletec.Measurements.Internals;

internal static class XmlV4Parser
{
    /// <summary>
    /// Top-level natures are the direct nature children of the root; the nature element inside
    /// options is a separate element and is not read here.
    /// </summary>
    public static MeasurementsDto Parse(XElement element)
    {
        var options = ParseOptions(element.Element(XName.Get("options")));

        return new MeasurementsDto
        {
            Natures = ParseNatures(element.Elements(XName.Get("nature")), options),
        };
    }

    /// <summary>
    /// Either catalogue section may be missing. A null element, or one not named options, yields a
    /// fresh OptionsDto.
    /// </summary>
    private static OptionsDto ParseOptions(XElement? element)
    {
        var options = new OptionsDto();

        if (element == null || element.Name.ToString() != "options")
        {
            return new OptionsDto();
        }

        var natureElement = element.Element(XName.Get("nature"));

        if (natureElement is not null)
        {
            options.NatureAttributes = ParseAttributes(natureElement.Elements(XName.Get("attribute")));
        }

        var unitElement = element.Element(XName.Get("unit"));

        if (unitElement is not null)
        {
            options.UnitAttributes = ParseAttributes(unitElement.Elements(XName.Get("attribute")));
        }

        return options;
    }

    /// <summary>
    /// Entries are kept in document order after dropping unnamed ones, regex failures and repeats
    /// of an exact name, so the first definition wins.
    /// </summary>
    private static List<AttributeDto> ParseAttributes(IEnumerable<XElement> elements)
    {
        var attributes = new List<AttributeDto>();

        foreach (var element in elements)
        {
            var attribute = ParseAttribute(element);

            if (string.IsNullOrEmpty(attribute.Name))
                continue;

            if (!Globals.AttributeNameRegex.IsMatch(attribute.Name))
                continue;

            if (attributes.Find(item => item.Name == attribute.Name) is not null)
                continue;

            attributes.Add(attribute);
        }

        return attributes;
    }

    /// <summary>
    /// The element's text is kept as the default value used when a matching attribute is present
    /// but empty.
    /// </summary>
    private static AttributeDto ParseAttribute(XElement element)
    {
        var attribute = new AttributeDto();

        var item = element.Attribute(XName.Get("name"));
        attribute.Name = item != null ? item.Value : string.Empty;

        item = element.Attribute(XName.Get("displayName"));
        attribute.DisplayName = item != null ? item.Value : string.Empty;

        attribute.Value = element.Value;

        return attribute;
    }

    /// <summary>
    /// Here the basic-unit check does real work. Units arrive in document order with isBasic read
    /// from an attribute, so a nature whose units all lack isBasic="true" has units yet is dropped.
    /// </summary>
    private static List<NatureDto> ParseNatures(IEnumerable<XElement> elements, OptionsDto options)
    {
        var natures = new List<NatureDto>();

        foreach (var element in elements)
        {
            var nature = ParseNature(element, options);

            if (string.IsNullOrEmpty(nature.Id))
                continue;

            if (nature.Units.Count == 0)
                continue;

            if (nature.Units.Find(item => item.IsBasic) is null)
                continue;

            natures.Add(nature);
        }

        return natures;
    }

    private static NatureDto ParseNature(XElement element, OptionsDto options)
    {
        var nature = new NatureDto();

        foreach (var attribute in element.Attributes())
        {
            var name = attribute.Name.ToString();

            // Names are matched case-sensitively, so id, name and description must be lower-case.
            // An attribute written as "ID" falls through to the catalogue lookup instead.
            switch (name)
            {
                case "id":
                    nature.Id = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    // Upper-casing makes "mass" and "MASS" yield the same ID.
                    nature.Id = nature.Id.ToUpper();
                    break;
                case "name":
                    // An empty nature Name becomes "-".
                    nature.Name = string.IsNullOrEmpty(attribute.Value) ? "-" : attribute.Value;
                    break;
                case "description":
                    nature.Description = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    break;
                default:
                    {
                        // The with-expression copies the catalogue entry, leaving the shared one
                        // untouched, and an empty XML value takes the catalogue default.
                        var item = options.NatureAttributes.Find(item => item.Name == attribute.Name.ToString());

                        if (item is null)
                            continue;

                        nature.Attributes.Add(item with
                        {
                            Value = string.IsNullOrEmpty(attribute.Value) ? item.Value : attribute.Value,
                        });

                        break;
                    }
            }
        }

        // Without a units element, the nature keeps no units and its nested natures are not read.
        // A top-level nature in that state is then dropped by ParseNatures.
        var unitsElement = element.Element(XName.Get("units"));

        if (unitsElement is null)
            return nature;

        foreach (var unitElement in unitsElement.Elements(XName.Get("unit")))
        {
            var unit = ParseUnit(unitElement, options);

            if (string.IsNullOrEmpty(unit.Id))
                continue;

            // Basic units bypass this check because ParseUnit forces their factor to 0 and their
            // formulas to empty, which would otherwise drop every basic unit. A non-basic unit
            // with factor exactly 0 and no formulas is dropped, for example one with only
            // fromBasicFactor="0".
            if (!unit.IsBasic && Math.Abs(unit.FromBasicFactor - 0.0) < double.Epsilon && string.IsNullOrEmpty(unit.FromBasicFormula) && string.IsNullOrEmpty(unit.ToBasicFormula))
                continue;

            // Basic and derived units share one list in document order, so the basic unit need not
            // come first.
            nature.Units.Add(unit);
        }

        var childrenElement = element.Element(XName.Get("natures"));

        if (childrenElement is null)
            return nature;

        var childElements = childrenElement.Elements(XName.Get("nature"));

        foreach (var childElement in childElements)
        {
            // Nested natures recurse with the same options and need only an ID.
            var child = ParseNature(childElement, options);

            if (string.IsNullOrEmpty(child.Id))
                continue;

            // Natures is created only when the first child with an ID appears.
            nature.Natures ??= [];
            nature.Natures.Add(child);
        }

        return nature;
    }

    private static UnitDto ParseUnit(XElement element, OptionsDto options)
    {
        var unit = new UnitDto();

        var isBasicElement = element.Attribute(XName.Get("isBasic"));
        // Only an isBasic value of "true", in any letter case, marks the unit basic; "1", "yes" or
        // a missing attribute mean a derived unit. It is read before the loop, so the fromBasic
        // cases see it however the attributes are ordered.
        unit.IsBasic = isBasicElement is not null && isBasicElement.Value.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase);

        foreach (var attribute in element.Attributes())
        {
            var name = attribute.Name.ToString();

            // The OKEI and letter-code names keep their capitalised spelling, while id, name,
            // description, designation and the conversion fields are lower-case. Matching is
            // case-sensitive for all of them.
            switch (name)
            {
                case "id":
                    unit.Id = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    unit.Id = unit.Id.ToUpper();
                    break;
                case "name":
                    unit.Name = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    break;
                case "description":
                    unit.Description = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    break;
                case "OKEICode":
                    {
                        string okeiCode;

                        // Short codes are zero-padded to three characters, so "6" gives "006" and
                        // "42" gives "042". An empty value gives "000", and the attribute exists
                        // only if OKEICode is on the element.
                        if (!string.IsNullOrEmpty(attribute.Value))
                        {
                            if (attribute.Value.Length < 3)
                                okeiCode = attribute.Value.Length < 2 ? "00" + attribute.Value : "0" + attribute.Value;
                            else
                                okeiCode = attribute.Value;
                        }
                        else
                        {
                            okeiCode = "000";
                        }

                        // OKEICode attribute
                        var item = options.UnitAttributes.Find(item => item.Name.Equals("OKEICode", StringComparison.InvariantCultureIgnoreCase));

                        // The catalogue entry, matched case-insensitively, supplies only the name
                        // and display name, never the value; without one, the fixed name is used
                        // for both.
                        var okeiCodeAttribute = new AttributeDto
                        {
                            Name = item is not null ? item.Name : "OKEICode",
                            DisplayName = item is not null ? item.DisplayName : "OKEICode",
                            Value = okeiCode,
                        };

                        unit.Attributes.Add(okeiCodeAttribute);

                        break;
                    }
                case "designation":
                    // Copied as is, including an empty string.
                    unit.Designation = attribute.Value;
                    break;
                case "OKEIIntDesignation":
                    {
                        // OKEIIntDesignation attribute
                        var item = options.UnitAttributes.Find(item => item.Name.Equals("OKEIIntDesignation", StringComparison.InvariantCultureIgnoreCase));

                        // Unlike catalogue-driven attributes, an empty value stays empty rather
                        // than taking the catalogue default.
                        var okeiIntDesignationAttribute = new AttributeDto
                        {
                            Name = item is not null ? item.Name : "OKEIIntDesignation",
                            DisplayName = item is not null ? item.DisplayName : "OKEIIntDesignation",
                            Value = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value,
                        };

                        unit.Attributes.Add(okeiIntDesignationAttribute);

                        break;
                    }
                case "LetterCode":
                    {
                        // LetterCode attribute
                        var item = options.UnitAttributes.Find(item => item.Name.Equals("LetterCode", StringComparison.InvariantCultureIgnoreCase));

                        var letterCodeAttribute = new AttributeDto
                        {
                            Name = item is not null ? item.Name : "LetterCode",
                            DisplayName = item is not null ? item.DisplayName : "LetterCode",
                            Value = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value,
                        };

                        unit.Attributes.Add(letterCodeAttribute);

                        break;
                    }
                case "IntLetterCode":
                    {
                        // IntLetterCode attribute
                        var item = options.UnitAttributes.Find(item => item.Name.Equals("IntLetterCode", StringComparison.InvariantCultureIgnoreCase));

                        var intLetterCodeAttribute = new AttributeDto
                        {
                            Name = item is not null ? item.Name : "IntLetterCode",
                            DisplayName = item is not null ? item.DisplayName : "IntLetterCode",
                            Value = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value,
                        };

                        unit.Attributes.Add(intLetterCodeAttribute);

                        break;
                    }
                // Basic units are forced to factor 0. Derived units parse with invariant culture,
                // and any failure, such as "0,5", gives 0, which can later drop the unit.
                case "fromBasicFactor":
                    if (unit.IsBasic)
                        unit.FromBasicFactor = 0.0;
                    else
                        unit.FromBasicFactor = double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : 0.0;
                    break;
                // Commas become dots, so "x*1,5" is stored as "x*1.5". Basic units always keep
                // empty formulas.
                case "fromBasicFormula":
                    if (unit.IsBasic)
                        unit.FromBasicFormula = string.Empty;
                    else
                        unit.FromBasicFormula = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value.Replace(',', '.');
                    break;
                case "toBasicFormula":
                    if (unit.IsBasic)
                        unit.ToBasicFormula = string.Empty;
                    else
                        unit.ToBasicFormula = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value.Replace(',', '.');
                    break;
                // isBasic was already read before the loop; this case keeps it from being looked
                // up in the unit catalogue and copied into Attributes.
                case "isBasic":
                    break;
                default:
                    {
                        // Other attributes are kept only on an exact catalogue name match, copied
                        // with the XML value or, when that is empty, the catalogue default.
                        var item = options.UnitAttributes.Find(item => item.Name == attribute.Name.ToString());

                        if (item is null)
                            continue;

                        unit.Attributes.Add(item with
                        {
                            Value = string.IsNullOrEmpty(attribute.Value) ? item.Value : attribute.Value,
                        });

                        break;
                    }
            }
        }

        return unit;
    }
}
