/*
 * Resolves the icon code for an object type from a fixed lookup table. The static constructor
 * builds the dictionary once, before any member of IconTools is first used, and nothing outside
 * that setup writes to it afterwards. The three GetIconCode overloads read the table: one takes an
 * IdentifiableObject and uses its TypeId, one takes a raw int and casts it to the enum, and one
 * takes the enum. Each returns the IconCodes value as an int, or 0 when the type has no entry.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using IdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.IdentifiableObject;

namespace Welletec.Polynom.Web.Api.Data.Icons;
/// <summary>
/// Расширения для сущностей ядра ТС
/// </summary>
public static class IconTools
{
    #region Карта ТС. Тип записи - код иконки

    /// <summary>
    /// Карта ТС. Тип записи - код иконки
    /// </summary>
    private static readonly Dictionary<IdentifiableObjectType, IconCodes> TypeIdToIconCodeMap;

    #endregion Карта ТС. Тип записи - код иконки

    static IconTools()
    {
        // The dictionary must exist before the fill call, because CreateTypeIdToIconCodeMap adds
        // straight into this static field.
        TypeIdToIconCodeMap = new Dictionary<IdentifiableObjectType, IconCodes>();
        // Dictionary.Add throws on a repeated key, so a type added twice would fail the static
        // constructor, and every later use of IconTools would then throw
        // TypeInitializationException.
        CreateTypeIdToIconCodeMap();
    }

    /// <summary>
    /// Создание карты ТС. Тип записи - код иконки
    /// </summary>
    private static void CreateTypeIdToIconCodeMap()
    {
        #region Рабочая область

        #region Метамодель ТС

        // Each line pairs one IdentifiableObjectType with an IconCodes value; GetIconCode later
        // returns that enum value's number.
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Polynom, IconCodes.IconPolynom);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Guide, IconCodes.IconGuide);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Catalog, IconCodes.IconCatalog);
        // The map is many-to-one: Group, FavoriteGroup, ConceptGroup and GroupWithQualifiersGuide
        // all get IconNewFolder, so an icon code cannot be traced back to a single type.
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Group, IconCodes.IconNewFolder);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Object, IconCodes.IconObject);

        #endregion Метамодель ТС

        #region Документы

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.CatalogDocument, IconCodes.IconCatalogDocument);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.GroupDocument, IconCodes.IconGroupDocument);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.ObjectDocument, IconCodes.IconObjectDocument);

        #endregion Документы

        #region Картинки

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.CatalogPicture, IconCodes.Icon2DPicture);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.CatalogMetaObjectPictureCollection, IconCodes.IconCatalogPicture);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.MetaObjectPicture, IconCodes.IconGroupsPicture);

        #endregion Картинки

        #region Избранное

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Favorites, IconCodes.IconFavoritesGuide);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.FavoriteGroup, IconCodes.IconNewFolder);

        #endregion Избранное

        #endregion Рабочая область

        #region Понятия

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Concept, IconCodes.IconConcept);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.ConceptGroup, IconCodes.IconNewFolder);

        #endregion Понятия

        #region Простые типы

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.String, IconCodes.IconString);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.DateTime, IconCodes.IconDateTime);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Image, IconCodes.IconImage);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Double, IconCodes.IconDouble);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.RtfText, IconCodes.IconRtfText);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Boolean, IconCodes.IconBoolean);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Integer, IconCodes.IconInteger);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Table, IconCodes.IconTable);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Binary, IconCodes.IconBinary);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Set, IconCodes.IconSet);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Color, IconCodes.IconColor);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Optic, IconCodes.IconOptic);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.ID, IconCodes.IconID);
        // Enum shares IconEnumerable with all five composite types listed next.
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Enum, IconCodes.IconEnumerable);

        #region Сростки

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.CompositeString, IconCodes.IconEnumerable);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.CompositeRTFString, IconCodes.IconEnumerable);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.CompositeTable, IconCodes.IconEnumerable);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.SystemCompositeString, IconCodes.IconEnumerable);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.SubText, IconCodes.IconEnumerable);

        #endregion Сростки

        // Root sits in this region but gets its own folder icon, IconRootFolder.
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Root, IconCodes.IconRootFolder);

        #endregion Простые типы

        #region Рекомендации по заполнению

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Delimiter, IconCodes.IconDelimiterGuide);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Recommendation, IconCodes.IconRecommendation);
        // Both recommendation kinds share one icon.
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.ExtensionRecommendation, IconCodes.IconRecommendation);

        #endregion Рекомендации по заполнению

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.TableSettingQualifier, IconCodes.IconObjectQualifier);

        #region Оргструктура

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.User, IconCodes.IconUser);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Role, IconCodes.IconRole);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Subdivision, IconCodes.IconSubdivision);

        #endregion Оргструктура

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.DocNumerator, IconCodes.IconTicket);

        #region Единицы измерения

        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Units, IconCodes.IconUnits);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.UnitObject, IconCodes.IconUnitObject);

        #endregion Единицы измерения

        // Qualifier reuses the same icon code as Catalog.
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.Qualifier, IconCodes.IconCatalog);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.GroupWithQualifiersGuide, IconCodes.IconNewFolder);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.RelationSuper, IconCodes.IconManyToMany);
        TypeIdToIconCodeMap.Add(IdentifiableObjectType.ElementalProperty, IconCodes.IconElementalPropertyDefinition);
    }

    /// <summary>
    /// Получение кода иконки по типу
    /// </summary>
    public static int GetIconCode(this IdentifiableObject identifier)
    {
        // The type is read from identifier.TypeId and looked up directly rather than through the
        // enum overload; a null identifier fails on that member access with
        // NullReferenceException.
        if (TypeIdToIconCodeMap.TryGetValue(identifier.TypeId, out var iconCode))
            return (int)iconCode;
        // Types with no entry in the map yield 0.
        return 0;
    }

    /// <summary>
    /// Overload for callers holding a numeric type id.
    /// </summary>
    public static int GetIconCode(int typeId)
    {
        // The cast does not check that the number is a defined IdentifiableObjectType; an
        // undefined value simply finds no entry, so the result is 0.
        return GetIconCode((IdentifiableObjectType)typeId);
    }

    public static int GetIconCode(IdentifiableObjectType typeId)
    {
        // TryGetValue is used instead of the indexer so that an unmapped type returns the fallback
        // rather than throwing KeyNotFoundException.
        if (TypeIdToIconCodeMap.TryGetValue(typeId, out var iconCode))
            return (int)iconCode;
        // Same 0 fallback as the IdentifiableObject overload.
        return 0;
    }
}
