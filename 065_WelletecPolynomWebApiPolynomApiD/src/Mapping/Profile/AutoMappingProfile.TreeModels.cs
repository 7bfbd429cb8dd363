using AutoMapper;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees;
using ApiTreeNode = Welletec.Polynom.Api.ITreeNode;
using Old = Welletec.Polynom.Web.Api.Data.Classification;
using WebFav = Welletec.Polynom.Web.Api.Data.Models.Favorites;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    public partial class AutoMappingProfile
    {
        partial void TreeModelMaps()
        {
            CreateApiTreeNodeMap<TreeNode>();
            CreateApiTreeNodeMap<ClassificationTreeNode>();
            CreateApiTreeNodeMap<FavoritesTreeNode>();
            CreateApiTreeNodeMap<ConceptTreeNode>();
            CreateApiTreeNodeMap<MeasureTreeNode>();
            CreateApiTreeNodeMap<PropertyTreeNode>();
            CreateApiTreeNodeMap<LinkScopeTreeNode>();
            CreateApiTreeNodeMap<LinkScopeElementTreeNode>();
            CreateApiTreeNodeMap<LinkTreeNode>();

            // Favourites: the repositories build the older models, the data services hand out these.
            CreateMap<Old.FavoritesItem, WebFav.FavoritesItem>(MemberList.None)
                .ForMember(d => d.OwnerGroup, o => o.MapFrom(s => s.OwnerGroup.ToWeb()))
                .ForMember(d => d.Path, o => o.MapFrom(s => s.Path.ToWeb()));
            CreateMap<Old.FavoritesGroup, WebFav.FavoritesGroup>(MemberList.None)
                .ForMember(d => d.ParentCatalog, o => o.MapFrom(s => s.ParentCatalog.ToWeb()))
                .ForMember(d => d.ParentGroup, o => o.MapFrom(s => s.ParentGroup.ToWeb()))
                .ForMember(d => d.Path, o => o.MapFrom(s => s.Path.ToWeb()));
            CreateMap<Old.FavoritesCatalog, WebFav.FavoritesCatalog>(MemberList.None)
                .ForMember(d => d.Path, o => o.MapFrom(s => s.Path.ToWeb()));
        }

        /// <summary>
        /// A node of a client API tree as a tree node model: the node's object gives the identifier.
        /// </summary>
        private void CreateApiTreeNodeMap<TNode>() where TNode : TreeNode, new()
        {
            CreateMap<ApiTreeNode, TNode>(MemberList.None).ConvertUsing((src, dst) =>
            {
                var node = dst ?? new TNode();
                var nodeObject = src.NodeObject;
                var parentObject = src.Parent?.NodeObject;
                node.Name = src.DisplayName;
                node.ObjectId = nodeObject?.ObjectId ?? 0;
                node.TypeId = (IdentifiableObjectType)(int)(nodeObject?.ObjectType ?? default);
                node.NodeObject = new AccessControlObject { ObjectId = node.ObjectId, TypeId = node.TypeId, Name = src.DisplayName };
                node.Parent = parentObject is null ? null : new AccessControlObject { ObjectId = parentObject.ObjectId, TypeId = (IdentifiableObjectType)(int)parentObject.ObjectType, Name = src.Parent.DisplayName };
                node.Location = src.Location;
                node.IconCode = src.IconCode;
                node.Count = src.Children.Count;
                node.Leaf = node.Count == 0;
                node.AccessRight = nodeObject?.WriteAccess == true ? AccessRights.Write : AccessRights.Read;
                return node;
            });
        }
    }
}
