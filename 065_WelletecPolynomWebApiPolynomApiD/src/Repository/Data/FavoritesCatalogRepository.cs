/*
 * Reads the current user's favourites catalogue and exports or imports its tree as indented XML.
 * Export walks the favourites tree recursively and writes catalogue, group and item elements with
 * Name, Location and Guid children. Import parses the root element's children, recreating groups
 * under the catalogue or a parent group and adding items by location, with every group and every
 * item written in its own transaction. One result object is created before import starts and is
 * passed down the recursion, which fills its totals, import counts and messages. The explicit
 * interface members map the repository models onto the web models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees;
using Welletec.Polynom.Web.Api.Data.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using WebFav = Welletec.Polynom.Web.Api.Data.Models.Favorites;
using IWebFavoritesCatalog = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites.IFavoritesCatalog;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class FavoritesCatalogRepository : Repository<NamedObject>, IFavoritesCatalogDataService
{
    /// <summary>
    /// The same tag constants are used for writing and reading, so renaming one changes the export
    /// format and the import parser together; the item tags share their values with the plain Name,
    /// Location and Guid tags.
    /// </summary>
    private const string FavoriteNameTag = "Name";
    private const string FavoriteLocationTag = "Location";
    private const string FavoriteGuidTag = "Guid";
    private const string FavoriteCatalogTag = "FavoriteCatalog";
    private const string FavoriteGroupTag = "FavoriteGroup";
    private const string FavoriteItemTag = "FavoriteItem";
    private const string FavoriteItemNameTag = "Name";
    private const string FavoriteItemGuidTag = "Guid";
    private const string FavoriteItemLocationTag = "Location";


    public ILogger<FavoritesCatalogRepository> Logger { get; }

    public FavoritesCatalogRepository(
        ILogger<FavoritesCatalogRepository> logger,
        IPolynomApiMapper mapper,
        ISession session)
        : base(mapper, session)
    {
        Logger = logger;
    }


    /// <summary>
    /// Возвращает объект по его идентификатору.
    /// </summary>
    /// <param name="uid">Идентификатор объекта.</param>
    /// <returns>Корневой каталог избранного.</returns>
    public async Task<FavoritesCatalog> GetByUidAsync(
        string uid,
        CancellationToken cancellationToken = default)
    {
        // Guid.Parse throws on a uid that is not a GUID. A valid GUID that matches no catalogue
        // raises DataNotFoundException instead.
        return await Run(
            () =>
            {
                Guid id = Guid.Parse(uid);
                var favoritesCatalog = Session.Objects.Get<IFavoritesCatalog>(id);
                if (favoritesCatalog == null)
                {
                    throw new DataNotFoundException();
                }

                return Map<IFavoritesCatalog, FavoritesCatalog>(favoritesCatalog);
            },
            cancellationToken);
    }

    /// <summary>
    /// Возвращает контейнер Избранное
    /// </summary>
    /// <returns>Контейнер Избранное</returns>
    public async Task<FavoritesCatalog> GetAsync(CancellationToken cancellationToken = default)
    {
        return await Run(
            () =>
            {
                // Takes the catalogue from the signed-in user's options rather than by id, then
                // fills IconCode from the source object after mapping.
                var favoritesCatalog = Session.SecurityManager.CurrentUser.Options.FavoritesCatalog;
                FavoritesCatalog catalog = Map<IFavoritesCatalog, FavoritesCatalog>(favoritesCatalog);
                catalog.IconCode = Mapper.MapIconCode(favoritesCatalog);

                return catalog;
            },
            cancellationToken);
    }

    /// <summary>
    /// Экспорт избранного в xml Документ 
    /// </summary>
    /// <returns>Xml Документ с избранным</returns>
    public async Task<string> ExportToXmlAsync(CancellationToken cancellationToken)
    {
        // The result is assigned inside the worker delegate and read after the await, so the
        // awaited Task.Run must finish before the return.
        string resultXml = string.Empty;
        await Task.Run(() =>
        {
            // Export uses the tree built with ShowFavorites, while GetFavoritesCatalog used during
            // import builds it with None.
            var root = Session.SecurityManager.CurrentUser.Options.GetFavoritesTree(FavoritesTreeOptions.ShowFavorites).RootNode;
            resultXml = GetXmlString(root, 0);
        }, cancellationToken);

        return resultXml;
    }

    /// <summary>
    /// Импорт избранного из xml файла
    /// </summary>
    /// <param name="xmlBytes">xml строка</param>
    /// <returns>Результат импорта</returns>
    public async Task<ImportFavoritesResponse> ImportFromXmlAsync(byte[] xmlBytes, CancellationToken cancellationToken)
    {
        // Created as FavoritesImportResponse, which is the type the explicit interface
        // implementation later casts back to. Counters and messages accumulate on this single
        // instance across the whole recursive import.
        ImportFavoritesResponse importResult = new FavoritesImportResponse();

        await Task.Run(() =>
        {
            string xmlString = Encoding.UTF8.GetString(xmlBytes);
            XmlDocument xmlDocument = new XmlDocument();
            // LoadXml throws on malformed text. The exception leaves the Task.Run and reaches the
            // caller with no partial result.
            xmlDocument.LoadXml(xmlString);

            if (xmlDocument.DocumentElement == null)
            {
                throw new Exception("Некорректные данные в xml-файле.");
            }

            // Only direct FavoriteGroup and FavoriteItem children of the root are imported, with
            // no parent group. The root element's own name is not checked, and other elements are
            // skipped.
            foreach (XmlNode xmlNode in xmlDocument.DocumentElement.ChildNodes)
            {
                if (xmlNode.Name == FavoriteGroupTag)
                {
                    ProcessGroup(xmlNode, null, importResult);
                }
                if (xmlNode.Name == FavoriteItemTag)
                {
                    ProcessElement(xmlNode, null, importResult);
                }
            }
        }, cancellationToken);

        return importResult;
    }

    #region ExportHelper

    /// <summary>
    /// Picks the tag from the node object's runtime type, checking catalogue first, then group,
    /// then favourite-able item. Any other node object gives an empty string, and its whole subtree
    /// is left out.
    /// </summary>
    private static string GetXmlString(ITreeNode root, int depth)
    {
        string xmlString = string.Empty;

        switch (root.NodeObject)
        {
            case IFavoritesCatalog catalog:
                xmlString = GetContent(root, FavoriteCatalogTag, depth);
                break;
            case IFavoritesGroup group:
                xmlString = GetContent(root, FavoriteGroupTag, depth);
                break;
            case IAbleToBeFavorite item:
                xmlString = GetContent(root, FavoriteItemTag, depth);
                break;
        }
        return xmlString;
    }

    private static string GetContent(ITreeNode root, string nodeName, int depth)
    {
        // The name is escaped; location and id are placed between tags without escaping, so a
        // location containing '<' or '&' produces text that import cannot load.
        var name = root.NodeObject is IAbleToHaveName nameable ? nameable.Name : string.Empty;
        // Each part is read only if the object implements the matching interface. A missing name
        // or location becomes empty and a missing id becomes Guid.Empty, and an empty part is then
        // not written at all.
        var location = root.NodeObject is ILocateableApiObject locateable ? locateable.GetDefaultLocation() : string.Empty;
        var id = root.NodeObject is IAbleToHaveId identifiable ? identifiable.Id : Guid.Empty;

        // Формируем внутренний XML документ
        string openNode = '<' + nodeName + '>';
        // Property lines and the tags of the same node share the indent 4 * depth, while children
        // are indented one level further. For example, a group at depth 1 has its tags and Name
        // line at 4 spaces, and its items start at 8.
        string closeNode = "</" + nodeName + '>';

        string content = string.Empty;
        // Добавляем Name
        if (!string.IsNullOrEmpty(name))
        {
            content = Repeat(" ", 4 * depth) + $"<{FavoriteNameTag}>{SecurityElement.Escape(name)}</{FavoriteNameTag}>";
        }

        // Добавляем Location
        if (!string.IsNullOrEmpty(location))
        {
            if (!string.IsNullOrEmpty(content))
            {
                content += Environment.NewLine;
            }
            content += Repeat(" ", 4 * depth) + $"<{FavoriteLocationTag}>{location}</{FavoriteLocationTag}>";
        }

        // Добавляем Guid
        if (Guid.Empty != id)
        {
            if (!string.IsNullOrEmpty(content))
            {
                content += Environment.NewLine;
            }
            content += Repeat(" ", 4 * depth) + $"<{FavoriteGuidTag}>{id.ToString()}</{FavoriteGuidTag}>";
        }

        // Children are written recursively at depth + 1 and joined with newlines. When a node has
        // no properties, the first child's XML starts the content with no leading newline.
        foreach (var treeNode in root.Children.GetRange(0, Int32.MaxValue))
        {
            string xml = GetXmlString(treeNode, depth + 1);
            content = content == string.Empty ? xml : content + Environment.NewLine + xml;
        }

        // If there are no properties and no children, the content is empty and the element becomes
        // the open tag, a blank line and the close tag.
        return Repeat(" ", 4 * depth) + openNode + Environment.NewLine + content + Environment.NewLine + Repeat(" ", 4 * depth) + closeNode;
    }

    private static string Repeat(string value, int count)
    {
        // Inserts value count times into a builder presized to the final length. For example,
        // Repeat(" ", 8) gives eight spaces, and a count of 0 gives an empty string.
        return new StringBuilder(value.Length * count).Insert(0, value, count).ToString();
    }

    #endregion

    #region ImportHelper

    /// <summary>
    /// Метод обработки XmlNode с тегом FavoriteGroup
    /// </summary>
    /// <param name="xmlNode">Нода, представляющая группу с содержимым</param>
    /// <param name="parentGroup">Родительская группа</param>
    /// <param name="importResult">Результат импорта</param>
    private void ProcessGroup(XmlNode xmlNode, IFavoritesGroup? parentGroup, ImportFavoritesResponse importResult)
    {
        // The total counts every FavoriteGroup element met, including those that match an existing
        // group and create nothing.
        importResult.TotalGroups++;
        string groupName = string.Empty;
        string groupGuid = string.Empty;

        // If a Name or Guid child appears more than once, the last one wins.
        foreach (XmlNode childNode in xmlNode.ChildNodes)
        {
            if (childNode.Name == FavoriteNameTag)
            {
                groupName = childNode.InnerText;
            }

            if (childNode.Name == FavoriteGuidTag)
            {
                groupGuid = childNode.InnerText;
            }
        }

        ImportFavoriteNodeItem favoriteGroup = new ImportFavoriteNodeItem
        {
            Name = groupName,
            Guid = groupGuid,
            InnerNodes = new List<ImportFavoriteNodeItem>()
        };

        // The group is created or found before its children are read, so nested groups and items
        // can be attached to it. If ImportGroup returns null, the children are processed with a
        // null parent and land in the root catalogue.
        var favGroup = ImportGroup(favoriteGroup, parentGroup, importResult);

        // This second pass over the same child nodes handles only nested groups and items. Name
        // and Guid were consumed in the first pass.
        foreach (XmlNode childNode in xmlNode.ChildNodes)
        {
            if (childNode.Name == FavoriteGroupTag)
            {
                ProcessGroup(childNode, favGroup, importResult);
            }

            if (childNode.Name == FavoriteItemTag)
            {
                ProcessElement(childNode, favGroup, importResult);
            }
        }
    }

    /// <summary>
    /// Метод, реализующий импорт группы в избранное
    /// </summary>
    /// <param name="groupToAdd">Группа для добавления</param>
    /// <param name="parentGroup">Родительская группа</param>
    /// <param name="importResult">Результат импорта</param>
    /// <returns>Добавленная группа</returns>
    private IFavoritesGroup? ImportGroup(ImportFavoriteNodeItem groupToAdd, IFavoritesGroup? parentGroup, ImportFavoritesResponse importResult)
    {
        IFavoritesGroup? groupAdded = null;
        // Runs in its own transaction, so groups already created stay when a later group or item
        // fails.
        Repository.Transaction(Session, () =>
        {
            IFavoritesStructureItem? item;

            // A null parent means the top of the catalogue, as returned by the tree root. If that
            // root object is not an IFavoritesStructureItem, item is null and nothing is created.
            item = parentGroup ?? GetFavoritesCatalog() as IFavoritesStructureItem;

            if (item != null)
            {
                // Existing subgroups are matched by Name only, and the Guid read from the XML
                // plays no part. The loop does not stop at the first match, so with two subgroups
                // of the same name the last one is reused.
                foreach (var subGroup in item.FavoritesGroups.ToList())
                {
                    if (subGroup.Name == groupToAdd.Name)
                    {
                        groupAdded = subGroup;
                    }
                }

                if (groupAdded == null)
                {
                    groupAdded = item?.CreateFavoritesGroup(groupToAdd.Name);
                    // Only newly created groups count as imported.
                    importResult.GroupsImported++;
                }
            }
        });
        return groupAdded;
    }

    /// <summary>
    /// Метод обработки XmlNode с тегом FavoriteItem
    /// </summary>
    /// <param name="xmlNode">Нода, представляющая элемент в избранном</param>
    /// <param name="parentGroup">Родительская группа</param>
    /// <param name="importResult">Результат импорта</param>
    private void ProcessElement(XmlNode xmlNode, IFavoritesGroup? parentGroup, ImportFavoritesResponse importResult)
    {
        importResult.TotalElements++;
        string itemName = string.Empty;
        string itemLocation = string.Empty;

        foreach (XmlNode childNode in xmlNode.ChildNodes)
        {
            if (childNode.Name == FavoriteItemNameTag)
            {
                itemName = childNode.InnerText;
            }

            if (childNode.Name == FavoriteItemLocationTag)
            {
                // InnerXml keeps the location's markup exactly as written instead of decoded text.
                // That exact string is passed to Locate and compared with each existing
                // favourite's default location.
                itemLocation = childNode.InnerXml.ToString();
            }
        }

        ILocateableApiObject? locateableObjectToAdd = Session.Objects.Locate(itemLocation);

        // если прочитать объект не получилось
        if (locateableObjectToAdd == null)
        {
            // An object that cannot be located is reported by name and skipped, and the import
            // goes on with the next node.
            importResult.ImportMessages.Add("Не удалось добавить объект " + itemName + ". Объект отсутствует в хранилище или нет прав на чтение.");
            return;
        }
        else
        {
            IApiReadOnlyCollection<IAbleToBeFavorite>? fav = null;
            if (parentGroup == null)
            {
                fav = (GetFavoritesCatalog() as IFavoritesCatalog)?.Favorites;
            }
            else
            {
                fav = parentGroup.Favorites;
            }

            if (fav == null)
            {
                // A missing target collection throws rather than adding a message, which ends the
                // whole import.
                throw DataNotFoundException.FavoritesGroup();
            }

            // если объект уже есть в текущей группе
            if (fav.AsEnumerable().Any(childItem => (childItem as ILocateableApiObject)?.GetDefaultLocation() == itemLocation))
            {
                return;
            }

            if (locateableObjectToAdd is IAbleToBeFavorite favoriteAble)
            {
                // The check covers the user's whole catalogue, so an object that is a favourite in
                // any other group is reported and not added again.
                if (Session.SecurityManager.CurrentUser.Options.FavoritesCatalog.IsThereFavoriteHereOrBelow(favoriteAble))
                {
                    importResult.ImportMessages.Add("Не удалось добавить объект " + itemName + ". Объект уже находится в избранном.");
                    return;
                }
            }
            // ImportElement adds the object only if it is IAbleToBeFavorite. A located object of
            // another kind is neither added, counted nor reported.
            ImportElement(locateableObjectToAdd, parentGroup, importResult);
        }
    }

    /// <summary>
    /// Метод, реализующий импорт элемента в избранное
    /// </summary>
    /// <param name="elementToAdd">Элемент для добавления</param>
    /// <param name="parentGroup">Родительская группа</param>
    /// <param name="importResult">Результат импорта</param>
    private void ImportElement(ILocateableApiObject elementToAdd, IFavoritesGroup? parentGroup, ImportFavoritesResponse importResult)
    {
        Repository.Transaction(Session, () =>
        {
            // Like ImportGroup, it resolves the target again inside the transaction, using the
            // given group or else the catalogue root.
            IFavoritesStructureItem? item = parentGroup ?? GetFavoritesCatalog() as IFavoritesStructureItem;
            if (item != null)
            {
                IAbleToBeFavorite? favoritesAble = elementToAdd as IAbleToBeFavorite;
                if (favoritesAble != null)
                {
                    item.AddFavorite(favoritesAble);
                    importResult.ElementsImported++;
                }
            }
        });
    }

    /// <summary>
    /// Получение корневого объекта избранного
    /// </summary>
    /// <returns>Корневой объект избранного</returns>
    private IApiObject? GetFavoritesCatalog()
    {
        // Returns null when the tree has no root node. Both import helpers then fall back to doing
        // nothing or to the not-found path.
        return Session.SecurityManager.CurrentUser.Options.GetFavoritesTree(FavoritesTreeOptions.None).RootNode?.NodeObject;
    }

    #endregion

    /// <summary>
    /// This second mapping step turns the repository-level catalogue into the web model used by the
    /// interface members.
    /// </summary>
    private IWebFavoritesCatalog ToWeb(FavoritesCatalog catalog) => Mapper.Map<FavoritesCatalog, WebFav.FavoritesCatalog>(catalog);

    /// <summary>
    /// Каталог избранного по идентификатору.
    /// </summary>
    public async Task<IWebFavoritesCatalog> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
    {
        return await Run(
            () =>
            {
                // Builds the lookup identifier from the request's ObjectId with the type fixed to
                // FavoritesCatalog. A miss throws DataNotFoundException.
                var favoritesCatalog = Session.Objects.Get<IFavoritesCatalog>(CreateIdentifier(request.ObjectId, IdentifiableObjectType.FavoritesCatalog))
                    ?? throw new DataNotFoundException();
                FavoritesCatalog catalog = Map<IFavoritesCatalog, FavoritesCatalog>(favoritesCatalog);
                catalog.IconCode = Mapper.MapIconCode(favoritesCatalog);
                return ToWeb(catalog);
            },
            cancellationToken);
    }

    async Task<IWebFavoritesCatalog> IFavoritesCatalogDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
        => ToWeb(await GetByUidAsync(uid, cancellationToken));

    async Task<IWebFavoritesCatalog> IFavoritesCatalogDataService.GetAsync(CancellationToken cancellationToken)
        => ToWeb(await GetAsync(cancellationToken));

    async Task<IImportFavoritesResponse> IFavoritesCatalogDataService.ImportFromXmlAsync(byte[] xmlBytes, CancellationToken cancellationToken)
        => (FavoritesImportResponse)await ImportFromXmlAsync(xmlBytes, cancellationToken);
}
