/*
 * Turns an object type into a numeric icon code. A static dictionary, filled once when the class
 * is first used, maps each supported type to an icon value. All three GetIconCode overloads look
 * up that dictionary and return the icon value as an int, or 0 when the type has no entry. The int
 * overload casts its argument and calls the enum overload. The IdentifiableObject overload reads
 * the object's TypeId and does the same lookup itself.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Icons;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Icons
{
    /// <summary>
    /// Предоставляет инструменты для работы с иконками.
    /// </summary>
    public static class IconTools
    {
        /// <summary>
        /// Keyed by type, and several types share one icon, so the map can't be reversed to find a
        /// type from an icon. Examples: ObjectGroup, SelectedGuideGroup, UnitGroup and
        /// DataSourceExtensions all map to IconNewFolder.
        /// </summary>
        private static readonly Dictionary<IdentifiableObjectType, IconCodes> TypeIdToIconCodeMap;

        /// <summary>
        /// The runtime runs the static constructor once, before the first member access, so the map
        /// is complete before any lookup.
        /// </summary>
        static IconTools()
        {
            TypeIdToIconCodeMap = new Dictionary<IdentifiableObjectType, IconCodes>();
            // The dictionary must exist before this call, because every Add inside it writes to
            // the field; reversing these two lines would throw on the first Add.
            CreateTypeIdToIconCodeMap();
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so listing a type twice makes the static
        /// constructor fail. After that, every later use of IconTools throws a
        /// TypeInitializationException. Change an existing mapping in place rather than adding a
        /// second line for the same type.
        /// </summary>
        private static void CreateTypeIdToIconCodeMap()
        {
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Polynom, IconCodes.IconPolynom);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.UnitGuide, IconCodes.IconGuide);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.ObjectCatalog, IconCodes.IconCatalog);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.ObjectGroup, IconCodes.IconNewFolder);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Object, IconCodes.IconObject);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.CatalogDocument, IconCodes.IconCatalogDocument);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.GroupDocument, IconCodes.IconGroupDocument);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.ObjectDocument, IconCodes.IconObjectDocument);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Picture2D, IconCodes.Icon2DPicture);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.CatalogPicture, IconCodes.IconCatalogPicture);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.GroupPicture, IconCodes.IconGroupsPicture);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.SelectedGuide, IconCodes.IconFavoritesGuide);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.SelectedGuideGroup, IconCodes.IconNewFolder);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Concept, IconCodes.IconConcept);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.UnitGroup, IconCodes.IconNewFolder);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.String, IconCodes.IconString);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.DateTime, IconCodes.IconDateTime);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Image, IconCodes.IconImage);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Double, IconCodes.IconDouble);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.RichText, IconCodes.IconRtfText);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Boolean, IconCodes.IconBoolean);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Integer, IconCodes.IconInteger);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.UserDefinedClassRecord, IconCodes.IconTable);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.BinaryBlob, IconCodes.IconBinary);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Set, IconCodes.IconSet);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Colour, IconCodes.IconColor);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.OpticalMedia, IconCodes.IconOptic);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.OpenType, IconCodes.IconID);
            // The five enumerator types, plain and typed, deliberately share IconEnumerable, so
            // clients cannot tell them apart by icon.
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Enumerator, IconCodes.IconEnumerable);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.BooleanEnumerator, IconCodes.IconEnumerable);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.DateTimeEnumerator, IconCodes.IconEnumerable);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.DoubleEnumerator, IconCodes.IconEnumerable);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.IntegerEnumerator, IconCodes.IconEnumerable);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.UnitsContainer, IconCodes.IconRootFolder);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.UnitDescriptionGuide, IconCodes.IconDelimiterGuide);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.RecommendationGuide, IconCodes.IconRecommendation);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.RecommendationCatalogs, IconCodes.IconRecommendation);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.ObjectQualifier, IconCodes.IconObjectQualifier);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.User, IconCodes.IconUser);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.TicketGuides, IconCodes.IconTicket);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.Units, IconCodes.IconUnits);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.UnitObject, IconCodes.IconUnitObject);
            // LocalDocuments reuses the catalog icon already assigned to ObjectCatalog.
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.LocalDocuments, IconCodes.IconCatalog);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.DataSourceExtensions, IconCodes.IconNewFolder);
            TypeIdToIconCodeMap.Add(IdentifiableObjectType.ManyToMany, IconCodes.IconManyToMany);
        }

        /// <summary>
        /// Возвращает код иконки объекта.
        /// </summary>
        /// <param name="identifier">Объект, содержащий типа.</param>
        /// <returns>Код иконки.</returns>
        public static int GetIconCode(this IdentifiableObject identifier)
        {
            // Reading TypeId dereferences the receiver, so a null identifier throws here rather
            // than returning 0.
            if (TypeIdToIconCodeMap.TryGetValue(identifier.TypeId, out var iconCode))
            {
                return (int)iconCode;
            }

            // Types without an entry fall back to 0 instead of throwing, so new enum members work
            // but show no specific icon until they are added to the map.
            return 0;
        }

        /// <summary>
        /// Возвращает код иконки объекта по типу.
        /// </summary>
        /// <param name="typeId">Идентификатор типа.</param>
        /// <returns>Код иконки.</returns>
        public static int GetIconCode(int typeId)
        {
            // Casting an int to the enum does no range check, so any integer is accepted. A value
            // with no map entry, such as one outside the enum, ends up returning 0.
            return GetIconCode((IdentifiableObjectType)typeId);
        }

        /// <summary>
        /// Возвращает код иконки объекта по типу.
        /// </summary>
        /// <param name="typeId">Идентификатор типа.</param>
        /// <returns>Код иконки.</returns>
        public static int GetIconCode(IdentifiableObjectType typeId)
        {
            // Same lookup and fallback as the IdentifiableObject overload; if the fallback
            // changes, change it in both places.
            if (TypeIdToIconCodeMap.TryGetValue(typeId, out var iconCode))
            {
                return (int)iconCode;
            }

            return 0;
        }
    }
}
