using System.Reflection;
using AutoMapper;
using AutoMapper.Internal;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.TableViewGroup;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using OldTree = Welletec.Polynom.Web.Api.Data.Tree;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// The pieces of the profile its other parts call: table and tree maps, member options and list helpers.
    /// </summary>
    public partial class AutoMappingProfile
    {
        private static readonly string[] ClassOnlyMembers = { "Name", "Code", "Description" };

        /// <summary>
        /// The client API's objects carry their name, code and description (and the members the interfaces
        /// declare only for the application server's in-process objects) on their own classes: a member the
        /// source interface lacks, or holds only as such a default member, is read from the object's class.
        /// </summary>
        private void ApiObjectMembers()
        {
            var profile = (IProfileExpressionInternal)this;
            profile.ForAllMaps((typeMap, map) =>
            {
                if (!typeof(IApiObject).IsAssignableFrom(typeMap.SourceType))
                    return;

                foreach (var name in typeMap.GetUnmappedPropertyNames().Intersect(ClassOnlyMembers))
                    map.ForMember(name, opt => opt.MapFrom((src, dest, member, context) => src.GetMemberValue(name) ?? member));
            });
            profile.ForAllPropertyMaps(
                propertyMap => typeof(IApiObject).IsAssignableFrom(propertyMap.TypeMap.SourceType)
                               && !propertyMap.Ignored && !propertyMap.IsResolveConfigured && propertyMap.CustomMapExpression == null
                               && propertyMap.SourceMembers.Length == 1
                               && propertyMap.SourceMembers[0] is PropertyInfo { DeclaringType.IsInterface: true, GetMethod.IsAbstract: false },
                (propertyMap, opt) =>
                {
                    var name = propertyMap.SourceMembers[0].Name;
                    opt.MapFrom((src, dest, member, context) => src.GetMemberValue(name) ?? member);
                });
        }

        private void TableMapping()
        {
            // Columns, rows and values are filled by PolynomApiMapper.Map(ITable, ...) page by page.
            CreateDefaultMap<ITable, Table>()
                .ForMember(dest => dest.Columns, opt => opt.Ignore())
                .ForMember(dest => dest.Rows, opt => opt.Ignore())
                .ForMember(dest => dest.Values, opt => opt.Ignore());
            CreateDefaultMap<ITableColumn, TableColumn>();
            CreateIdentifiableObjectMap<ITableColumn>();
            CreateIdentifiableObjectMap<IPropertyQualifier>();
            CreateIdentifiableObjectMap<IPropertyValue>();
            CreateDefaultMap<ITableCell, TableCell>();
            CreateDefaultMap<ITableRow, TableRow>();
            // Settings of a structure item: the repository fills each qualifier's definition or source.
            CreateDefaultMap<IHierarchicalTableSettings, HierarchicalTableSettings>();
            CreateDefaultMap<ITableColumnDefinition, TableColumnDefinition>();
            CreateDefaultMap<IPropertyQualifier, Api.Data.Definition.PropertyQualifier>()
                .ForMember(dest => dest.PropertyDefinition, opt => opt.Ignore())
                .ForMember(dest => dest.ConceptPropertySource, opt => opt.Ignore());
            CreateNamedObjectMap<IStructureItemWithTableSettings>();
            CreateDefaultMap<IPropertyOwner, ClassificationObject>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Entity, opt => opt.Ignore());
        }

        private void TreeMapping()
        {
            CreateIdentifiableObjectMap<ITreeNode>();
            CreateTreeNodeMap<OldTree.TreeNode>();
            CreateTreeNodeMap<OldTree.ClassificationTreeNode>();
            CreateTreeNodeMap<OldTree.ConceptsTreeNode>();
            CreateTreeNodeMap<OldTree.FavoritesTreeNode>();
            CreateTreeNodeMap<OldTree.LinkScopeElementTreeNode>();
            CreateTreeNodeMap<OldTree.LinkScopeTreeNode>();
            CreateTreeNodeMap<OldTree.LinkTreeNode>();
            CreateTreeNodeMap<OldTree.MeasureTreeNode>();
            CreateTreeNodeMap<OldTree.PropertiesTreeNode>();
        }

        /// <summary>A node shows its display name; its object and parent are the nodes' objects.</summary>
        private IMappingExpression<ITreeNode, TNode> CreateTreeNodeMap<TNode>() where TNode : OldTree.TreeNode
        {
            return CreateDefaultMap<ITreeNode, TNode>()
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.DisplayName))
                .ForMember(dest => dest.Parent, opt => opt.MapFrom(src => src.Parent.NodeObject))
                .ForMember(dest => dest.Count, opt => opt.MapFrom(src => src.Children.Count))
                .ForMember(dest => dest.Leaf, opt => opt.MapFrom(src => src.Children.Count == 0));
        }

        /// <summary>An unset date (DateTime's default) is given as no date.</summary>
        private static void DefaultDateMap<TSource, TDestination>(IMemberConfigurationExpression<TSource, TDestination, DateTime?> opt)
        {
            opt.AddTransform(src => src == new DateTime() ? null : src);
        }

        private static void DefaultNameMap<TSource, TDestination>(IMemberConfigurationExpression<TSource, TDestination, string> opt)
            where TSource : IApiObject
        {
            opt.MapFrom(src => src.GetName());
        }

        /// <summary>A ticket's number; other owners have none.</summary>
        private static void DefaultNumberMap<TSource, TDestination>(IMemberConfigurationExpression<TSource, TDestination, string> opt)
        {
            opt.MapFrom(src => (src as ITicket).Number);
        }

        /// <summary>The source collection as a list; the element map converts each element.</summary>
        private static List<TSource> MapList<TSource, TDestination>(IEnumerable<TSource> source)
        {
            return source?.ToList() ?? new List<TSource>();
        }

        /// <summary>A document catalog counts its document groups.</summary>
        private static void GetDocumentsCount(IMemberConfigurationExpression<IDocumentCatalog, DocumentCatalog, int> opt)
        {
            opt.MapFrom(src => src.DocumentGroups.Count);
        }

        /// <summary>A viewpoint catalog counts its viewpoint groups.</summary>
        private static void CountSettingsOptions(IMemberConfigurationExpression<IViewpointCatalog, ViewpointCatalog, int> opt)
        {
            opt.MapFrom(src => src.ViewpointGroups.Count);
        }
    }

    /// <summary>
    /// A reference (the top of a classifier) in the older models the profile maps to: 030 holds no class for it.
    /// </summary>
    public class Reference : ClassifiableObject
    {
        public string Description { get; set; }
    }
}
