using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Old = Welletec.Polynom.Web.Api.Data.Base;
using WebEnums = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Conversions between the data services' request and response types (030 interface models) and the older
    /// identifiers, pages and options the tree and favourites repositories work with.
    /// </summary>
    public static class TreeDataServiceConversions
    {
        public static Old.IdentifiableObject? ToOld(this IIdentifiableObject? source)
            => source is null ? null : Old.IdentifiableObject.Create(source.ObjectId, (Old.IdentifiableObjectType)(int)source.TypeId);

        public static Old.IdentifiableObject ToOld(int objectId, WebEnums.IdentifiableObjectType typeId)
            => Old.IdentifiableObject.Create(objectId, (Old.IdentifiableObjectType)(int)typeId);

        public static IIdentifiableObject? ToWeb(this Old.IdentifiableObject? source)
            => source is null ? null : IdentifiableObject.Create(source.ObjectId, (WebEnums.IdentifiableObjectType)(int)source.TypeId);

        public static List<INamedObject> ToWeb(this List<Old.NamedObject>? path)
            => path?.Select(x => (INamedObject)new NamedObject { ObjectId = x.ObjectId, TypeId = (WebEnums.IdentifiableObjectType)(int)x.TypeId, Name = x.Name }).ToList() ?? [];

        public static IPaginatedList<TNew> ToWeb<TOld, TNew>(this Old.PaginatedList<TOld> page) where TOld : TNew
            => new PaginatedList<TNew>(page.Items.Select(x => (TNew)x).ToList(), page.TotalCount, page.PageNumber, page.PageSize);

        /// <summary>A single node as a one-item page (the root calls of the trees).</summary>
        public static IPaginatedList<TNew> ToPage<TNew>(this TNew node)
            => new PaginatedList<TNew>([node], 1, 1, 1);

        public static Welletec.Polynom.Api.TreeFilterOptions ToApi(this WebEnums.TreeFilterOptions options) => (Welletec.Polynom.Api.TreeFilterOptions)(int)options;
    }
}
