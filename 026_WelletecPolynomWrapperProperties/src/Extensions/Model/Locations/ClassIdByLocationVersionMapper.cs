/*
 * Maps a platform version and a class id string read from stored data to the version-independent
 * LocationClassId of the matching wrapper type.
 * PropertiesModelObjectInfoResolver.PreprocessClassId first looks up the version, then the class
 * id in that version's inner map. It uses the mapped id when both lookups succeed and otherwise
 * keeps the id it got from the base resolver. The table is built once, in the static initializer,
 * and is only read afterwards.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BinaryProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ColorProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.GuidProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.ImageProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.OpticalProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Locations
{
    /// <summary>
    /// Сопоставляет ClassId объектов заданной версии с их версионо-независимой формой.
    /// </summary>
    /// <remarks>
    /// Если класс объекта уже был изменен в текущей версии, то его идентификатор в ClassId остается актуальным.
    /// Но при этом класс совместим с версиями, в которых этот класс не был измененным.
    /// Поэтому нужно выбирать правильный класс перед созданием объекта.
    /// </remarks>
    public static class ClassIdByLocationVersionMapper
    {
        /// <summary>
        /// The outer key is the version string and the inner key is the stored class id. Only
        /// version "1" has an entry, so any other version leaves every class id unchanged. Each
        /// name appears twice, plain and with a "Data" suffix, and both point to the same
        /// LocationClassId. For example, version "1" with "PropDefStringData" resolves to
        /// StringPropertyDefinition.LocationClassId. Both levels are built with collection
        /// initializers, which call Add, so a duplicate key would throw while the type is being
        /// initialized.
        /// </summary>
        public static IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> Map { get; } =
            new Dictionary<string, IReadOnlyDictionary<string, string>>
            {
                {
                    "1", new Dictionary<string, string>
                    {
                        { "ReferenceCatalog", Catalog.LocationClassId },
                        { "ReferenceCatalogData", Catalog.LocationClassId },

                        { "PropDefBinary", BinaryPropertyDefinition.LocationClassId },
                        { "PropDefBinaryData", BinaryPropertyDefinition.LocationClassId },

                        { "PropDefBoolean", BooleanPropertyDefinition.LocationClassId },
                        { "PropDefBooleanData", BooleanPropertyDefinition.LocationClassId },

                        { "PropDefColor", ColorPropertyDefinition.LocationClassId },
                        { "PropDefColorData", ColorPropertyDefinition.LocationClassId },

                        { "PropDefDateTime", DateTimePropertyDefinition.LocationClassId },
                        { "PropDefDateTimeData", DateTimePropertyDefinition.LocationClassId },

                        { "PropDefDouble", DoublePropertyDefinition.LocationClassId },
                        { "PropDefDoubleData", DoublePropertyDefinition.LocationClassId },

                        { "PropDefEnumBool", EnumBoolPropertyDefinition.LocationClassId },
                        { "PropDefEnumBoolData", EnumBoolPropertyDefinition.LocationClassId },

                        { "PropDefEnumDouble", EnumDoublePropertyDefinition.LocationClassId },
                        { "PropDefEnumDoubleData", EnumDoublePropertyDefinition.LocationClassId },

                        { "PropDefEnumInt", EnumIntPropertyDefinition.LocationClassId },
                        { "PropDefEnumIntData", EnumIntPropertyDefinition.LocationClassId },

                        { "PropDefEnumString", EnumStringPropertyDefinition.LocationClassId },
                        { "PropDefEnumStringData", EnumStringPropertyDefinition.LocationClassId },

                        { "PropDefGuid", GuidPropertyDefinition.LocationClassId },
                        { "PropDefGuidData", GuidPropertyDefinition.LocationClassId },

                        { "PropDefImage", ImagePropertyDefinition.LocationClassId },
                        { "PropDefImageData", ImagePropertyDefinition.LocationClassId },

                        { "PropDefInteger", IntegerPropertyDefinition.LocationClassId },
                        { "PropDefIntegerData", IntegerPropertyDefinition.LocationClassId },

                        { "PropDefOptical", OpticPropertyDefinition.LocationClassId },
                        { "PropDefOpticalData", OpticPropertyDefinition.LocationClassId },

                        { "PropDefEnum", EnumPropertyDefinition.LocationClassId },
                        { "PropDefEnumData", EnumPropertyDefinition.LocationClassId },

                        { "PropDefEnums", SetPropertyDefinition.LocationClassId },
                        { "PropDefEnumsData", SetPropertyDefinition.LocationClassId },

                        { "PropDefRtf", RtfPropertyDefinition.LocationClassId },
                        { "PropDefRtfData", RtfPropertyDefinition.LocationClassId },

                        { "PropDefString", StringPropertyDefinition.LocationClassId },
                        { "PropDefStringData", StringPropertyDefinition.LocationClassId },

                        { "LinkDefinitionCatalog", LinkDefCatalog.LocationClassId },
                        { "LinkDefinitionCatalogData", LinkDefCatalog.LocationClassId },

                        { "PropertyDefinitionCatalog", PropDefCatalog.LocationClassId },
                        { "PropertyDefinitionCatalogData", PropDefCatalog.LocationClassId },

                        { "DefinitionCatalogNode", PropDefGroup.LocationClassId },
                        { "DefinitionCatalogNodeData", PropDefGroup.LocationClassId },

                        { "DocumentCatalogNode", DocumentGroup.LocationClassId },
                        { "DocumentCatalogNodeData", DocumentGroup.LocationClassId },

                        { "ReferenceCatalogNode", Group.LocationClassId },
                        { "ReferenceCatalogNodeData", Group.LocationClassId },

                        { "ClassificationItem", Element.LocationClassId },
                        { "ClassificationItemData", Element.LocationClassId },

                        { "StandardReference", Reference.LocationClassId },
                        { "StandardReferenceData", Reference.LocationClassId },

                        { "ViewpointCatalogNode", ViewpointGroup.LocationClassId },
                        { "ViewpointCatalogNodeData", ViewpointGroup.LocationClassId },
                    }
                },
            };
    }
}
