/*
 * Turns measurements XML in the MNature/MUnitCol layout into a MeasurementsDto of natures, each
 * with a basic unit, derived units and optional nested sub-natures. Parse reads the options
 * element first. The resulting nature and unit attribute catalogues are passed down through
 * ParseNatures, ParseNature and ParseUnit, where they decide which extra XML attributes are kept
 * and supply their display names and default values. Natures and units are filtered as they are
 * built: items with no ID are dropped, and so is a top-level nature with no units. The class keeps
 * no state, and every call builds fresh objects.
 */
using Welletec.Measurements.DataModels;
using System.Globalization;
using System.Xml.Linq;

namespace Welletec.Measurements.Internals;

internal static class XmlV3Parser
{
    /// <summary>
    /// Options must be parsed before natures because every nature and unit lookup reads them. With
    /// no options element, unrecognised nature attributes are all dropped, while the fixed unit
    /// attributes still get their built-in names.
    /// </summary>
    public static MeasurementsDto Parse(XElement element)
    {
        var options = ParseOptions(element.Element(XName.Get("options")));

        return new MeasurementsDto
        {
            Natures = ParseNatures(element.Elements(XName.Get("MNature")), options),
        };
    }

    /// <summary>
    /// Builds the two catalogues from options/nature/attribute and options/unit/attribute children.
    /// Either section may be absent, which leaves that list as OptionsDto initialises it.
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
    /// Keeps catalogue entries in document order. It drops entries with no name, names that fail
    /// Globals.AttributeNameRegex, and later repeats of a name already taken (exact, case-sensitive
    /// match), so the first definition of a name wins.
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
    /// The name and displayName XML attributes become empty strings when absent. The element's text
    /// content becomes the default value that ParseNature and ParseUnit fall back on when a
    /// matching XML attribute is present but empty.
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
    /// A top-level nature is kept only with a non-empty ID and at least one unit. ParseNature adds
    /// a unit only after a basic unit with an ID has gone in first, so here the basic-unit check
    /// passes whenever the list is non-empty. Sub-natures are not run through this filter.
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

        // XML forbids repeated attribute names on one element, so each case runs at most once per
        // element. Known names fill fixed fields; any other name is kept only when the nature
        // catalogue has an entry with exactly that name.
        foreach (var attribute in element.Attributes())
        {
            var name = attribute.Name.ToString();

            switch (name)
            {
                case "ID":
                    // IDs are upper-cased, so "mass" is stored as "MASS". An empty ID is what
                    // later causes the nature to be dropped.
                    nature.Id = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    nature.Id = nature.Id.ToUpper();
                    break;
                case "Name":
                    // An empty Name becomes "-" for natures, whereas an empty unit Name stays
                    // empty.
                    nature.Name = string.IsNullOrEmpty(attribute.Value) ? "-" : attribute.Value;
                    break;
                case "Description":
                    nature.Description = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    break;

                default:
                    {
                        // The catalogue entry is copied with a with-expression, so the shared
                        // entry in options is not modified, and an empty XML value falls back to
                        // the catalogue's default text. An unknown attribute moves the loop to the
                        // next attribute via continue.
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

        // Units are read only after the fixed fields. Without MUnitCol, a BasicUnit element, or an
        // ID on that basic unit, the method returns a unit-less nature and skips sub-natures too.
        // A top-level nature in that state is then dropped by ParseNatures, but a sub-nature is
        // still kept.
        var sourcedElement = element.Element(XName.Get("MUnitCol"));

        if (sourcedElement is null)
            return nature;

        var basicElement = sourcedElement.Element(XName.Get("BasicUnit"));

        if (basicElement is null)
            return nature;

        var basicUnit = ParseUnit(basicElement, options);

        if (string.IsNullOrEmpty(basicUnit.Id))
            return nature;

        // The basic unit always goes first in Units, ahead of the derived units, which follow in
        // document order.
        nature.Units.Add(basicUnit);

        foreach (var child in sourcedElement.Elements(XName.Get("DerivedUnit")))
        {
            var unit = ParseUnit(child, options);

            if (string.IsNullOrEmpty(unit.Id))
                continue;

            // A derived unit is skipped when its factor is exactly 0 and both formulas are empty;
            // no nonzero double is smaller in magnitude than double.Epsilon. A failed factor parse
            // also yields 0, so FromBasicFactor="abc" with no formulas drops the unit.
            if (Math.Abs(unit.FromBasicFactor - 0.0) < double.Epsilon && string.IsNullOrEmpty(unit.FromBasicFormula) && string.IsNullOrEmpty(unit.ToBasicFormula))
                continue;

            nature.Units.Add(unit);
        }

        var childSourcedElement = element.Element(XName.Get("MSubNatureCol"));

        if (childSourcedElement is null)
            return nature;

        var childElements = childSourcedElement.Elements(XName.Get("MSubNature"));

        foreach (var childElement in childElements)
        {
            // Sub-natures recurse with the same options and only need an ID; they are not checked
            // for units.
            var child = ParseNature(childElement, options);

            if (string.IsNullOrEmpty(child.Id))
                continue;

            // The list is created only when the first child with an ID arrives, so Natures is left
            // untouched when there is none.
            nature.Natures ??= [];
            nature.Natures.Add(child);
        }

        return nature;
    }

    private static UnitDto ParseUnit(XElement element, OptionsDto options)
    {
        var unit = new UnitDto();

        // Basic status comes from the element name and is set before the attribute loop, so the
        // factor and formula cases below see it whatever the attribute order.
        unit.IsBasic = element.Name == XName.Get("BasicUnit");

        foreach (var attribute in element.Attributes())
        {
            var name = attribute.Name.ToString();

            switch (name)
            {
                case "ID":
                    unit.Id = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    unit.Id = unit.Id.ToUpper();
                    break;
                case "Name":
                    unit.Name = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    break;
                case "Description":
                    unit.Description = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value;
                    break;
                case "OKEICode":
                    {
                        string okeiCode;

                        // Values shorter than three characters are left-padded with zeros and an
                        // empty value becomes "000": "6" gives "006", "42" gives "042", and "1234"
                        // is kept as is. The attribute is added only when OKEICode appears on the
                        // element.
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

                        // The catalogue entry is matched case-insensitively and lends only its
                        // name and display name; unlike the default case, its text never becomes
                        // the value. Without an entry, the fixed name serves as both name and
                        // display name.
                        var okeiCodeAttribute = new AttributeDto
                        {
                            Name = item is not null ? item.Name : "OKEICode",
                            DisplayName = item is not null ? item.DisplayName : "OKEICode",
                            Value = okeiCode,
                        };

                        unit.Attributes.Add(okeiCodeAttribute);

                        break;
                    }
                case "Designation":
                    // Copied as is, including an empty string.
                    unit.Designation = attribute.Value;
                    break;
                case "OKEIIntDesignation":
                    {
                        // OKEIIntDesignation attribute
                        var item = options.UnitAttributes.Find(item => item.Name.Equals("OKEIIntDesignation", StringComparison.InvariantCultureIgnoreCase));

                        // Same naming rule as OKEICode but without padding, and an empty value
                        // stays empty instead of taking the catalogue default.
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
                case "FromBasicFactor":
                    // A basic unit always gets factor 0 and empty formulas, whatever the XML says.
                    // A derived unit's factor is parsed with invariant culture, so "0.001" reads
                    // as 0.001, while "0,001" fails and becomes 0.
                    if (unit.IsBasic)
                        unit.FromBasicFactor = 0.0;
                    else
                        unit.FromBasicFactor = double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : 0.0;
                    break;
                case "FromBasicFormula":
                    // Every comma in a formula becomes a dot, so "x*1,5" is stored as "x*1.5".
                    if (unit.IsBasic)
                        unit.FromBasicFormula = string.Empty;
                    else
                        unit.FromBasicFormula = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value.Replace(',', '.');
                    break;
                case "ToBasicFormula":
                    if (unit.IsBasic)
                        unit.ToBasicFormula = string.Empty;
                    else
                        unit.ToBasicFormula = string.IsNullOrEmpty(attribute.Value) ? string.Empty : attribute.Value.Replace(',', '.');
                    break;
                default:
                    {
                        // Unrecognised unit attributes follow the same catalogue rule as natures:
                        // they need an exact name match, and an empty XML value takes the
                        // catalogue default.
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
