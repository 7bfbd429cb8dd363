using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Service;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;
using Api = Welletec.Polynom.Api;
using WrapperConcept = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.IConcept;
using WrapperLinkDefinitionEnd = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.ILinkDefinitionEnd;
using WrapperScope = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// The trees of the session's objects API: the wrappers' trees over the session's registries, with
    /// the API's options turned into the wrappers' options of the same names.
    /// </summary>
    internal sealed partial class SessionObjectsSource
    {
        private Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager Subscriptions => _registry.ObjectSpace.SubscriptionsManager;

        public object CreateClassificationTree(Api.ClassificationTreeOptions options) =>
            new ClassificationTree(Registry, Subscriptions, Registry.StandardReferencesPackageRegistry.AllStandardReferences, WrapperOptions<ClassificationTreeOptions>(options));

        public object CreateFavoritesTree(Properties.Extensions.Model.Favorites.IFavoritesCatalog favoritesCatalog, Api.FavoritesTreeOptions options) =>
            new Properties.Extensions.Model.Favorites.TreeView.FavoritesTree(Registry.SecurityModelRegistry, Subscriptions, favoritesCatalog,
                WrapperOptions<Properties.Extensions.Model.Favorites.TreeView.FavoritesTreeOptions>(options));

        public object CreateFormulaTree(Api.FormulaTreeOptions options) =>
            new FormulaTree(Registry, Subscriptions, Registry.FormulasPackageRegistry.FormulaCatalog, WrapperOptions<FormulaTreeViewOptions>(options));

        public object CreateConceptClassificationTree(Api.ConceptClassificationTreeOptions options) =>
            new ConceptClassificationTree(Registry, Subscriptions, Registry.ConceptsPackageRegistry.ConceptManager, WrapperOptions<ConceptClassificationTreeOptions>(options));

        public object CreateConceptPropertySourceTree(IEnumerable<WrapperScope>? scopes, Api.ConceptPropertySourcesTreeOptions options,
            IEnumerable<WrapperConcept>? exceptConcepts, IEnumerable<Api.PropertyType>? allowedPropertyTypes)
        {
            var tree = new ConceptPropertySourceTree(Registry, Subscriptions, WrapperOptions<ConceptPropertySourcesTreeViewOptions>(options),
                exceptConcepts?.ToList() ?? [], PropertyTypes(allowedPropertyTypes));
            tree.ItemsSource.AddScopes(scopes);
            return tree;
        }

        public object CreateLinkableEndsTree(IEnumerable<WrapperScope>? scopes, Api.LinkDefClassificationTreeOptions options, ISet<Api.LinkEndMultiplicity>? showMultiplicities) =>
            LinkDefOptions(new LinkableEndsTree(Registry, Subscriptions, scopes,
                options.HasFlag(Api.LinkDefClassificationTreeOptions.ShowOnlyLinksWithCompatibilityConditions)), options, showMultiplicities);

        public object CreateLinksTree(IEnumerable<WrapperScope>? scopes, IEnumerable<WrapperLinkDefinitionEnd>? linkDefinitionEnds, Api.ElementLinksTreeOptions options) =>
            new ElementLinksTree(Registry, Subscriptions, scopes ?? [], linkDefinitionEnds ?? [], WrapperOptions<CoreElementLinksTreeOptions>(options));

        public object CreateLinkDefClassificationTree(Api.LinkDefClassificationTreeOptions options, ISet<Api.LinkEndMultiplicity>? showMultiplicities) =>
            LinkDefOptions(new LinkDefClassificationTree(Registry, Subscriptions, Registry.LinksPackageRegistry.LinkDefCatalog,
                options.HasFlag(Api.LinkDefClassificationTreeOptions.ShowOnlyLinksWithCompatibilityConditions)), options, showMultiplicities);

        public object CreateMeasureClassificationTree() =>
            new Welletec.Polynom.Wrapper.Measurements.Extensions.Model.MeasureTreeView.MeasureClassificationTree(Registry.MeasurementsModelRegistry, Subscriptions);

        public object CreatePropDefClassificationTree(Api.PropDefClassificationTreeOptions options, IEnumerable<Api.PropertyType>? allowedPropertyTypes) =>
            new PropDefClassificationTree(Registry, Subscriptions, WrapperOptions<PropDefClassificationTreeOptions>(options), PropertyTypes(allowedPropertyTypes));

        public object CreateScopeClassificationTree(IEnumerable<WrapperScope>? scopes, Api.ClassificationTreeOptions options)
        {
            var tree = new ScopeClassificationTree(Registry, Subscriptions, WrapperOptions<ClassificationTreeOptions>(options));
            tree.ItemsSource.AddScopes(scopes);
            return tree;
        }

        /// <summary>
        /// The API's kinds are the wrappers' of the same name (None is the wrappers' first kind); members,
        /// catalogs and groups are the wrappers' scope members, catalogs and catalog nodes.
        /// </summary>
        public object CreateScopeTree(Api.ScopeTreeKind kind, WrapperLinkDefinitionEnd? linkDefinitionEnd, Api.ScopeTreeOptions options)
        {
            Enum.TryParse<ScopesTreeViewKind>(kind.ToString(), out var wrapperKind);
            var wrapperOptions = (options.HasFlag(Api.ScopeTreeOptions.ShowMembers) ? ScopesTreeViewOptions.ScopeMembers : 0)
                                 | (options.HasFlag(Api.ScopeTreeOptions.ShowCatalogs) ? ScopesTreeViewOptions.Catalogs : 0)
                                 | (options.HasFlag(Api.ScopeTreeOptions.ShowGroups) ? ScopesTreeViewOptions.CatalogNodes : 0);
            return new ScopeTreeSource(Registry, Subscriptions, wrapperKind, wrapperOptions, linkDefinitionEnd);
        }

        public object CreateSecurityTree() =>
            new Welletec.Polynom.Wrapper.Security.Extensions.Model.TreeView.SecurityTree(Registry.SecurityModelRegistry, Subscriptions);

        /// <summary>
        /// Link definition trees show the ends when asked, and hide the multiplicities not among those to show.
        /// </summary>
        private static LinkDefClassificationTree LinkDefOptions(LinkDefClassificationTree tree, Api.LinkDefClassificationTreeOptions options, ISet<Api.LinkEndMultiplicity>? showMultiplicities)
        {
            tree.ShowLinkDefinitionEnds = options.HasFlag(Api.LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds);
            if (showMultiplicities != null)
                tree.HideMultiplicity = (Properties.LinkDefinitionEndMultiplicity)(15 & ~showMultiplicities.Aggregate(0, (all, m) => all | (int)m));
            return tree;
        }

        private static ISet<PropertyDefinitionType>? PropertyTypes(IEnumerable<Api.PropertyType>? types) =>
            types?.Select(type => type.FromPropertyType()).ToHashSet();

        /// <summary>
        /// The wrapper's options named as the API's set options (with or without the API's "Show"); an
        /// API option the wrapper lacks is left out.
        /// </summary>
        private static T WrapperOptions<T>(Enum options) where T : struct, Enum
        {
            ulong result = 0;
            foreach (Enum option in Enum.GetValues(options.GetType()))
            {
                var bits = Convert.ToUInt64(option);
                var name = option.ToString();
                if (bits != 0 && (bits & (bits - 1)) == 0 && options.HasFlag(option) &&
                    (Enum.TryParse<T>(name, out var same) || name.StartsWith("Show", StringComparison.Ordinal) && Enum.TryParse(name.Substring(4), out same)))
                    result |= Convert.ToUInt64(same);
            }

            return (T)Enum.ToObject(typeof(T), result);
        }
    }

    /// <summary>
    /// A scope tree made for a link definition end, which it keeps for the API.
    /// </summary>
    internal sealed class ScopeTreeSource : ScopeTree
    {
        public ScopeTreeSource(Properties.Extensions.Model.IPropertiesModelRegistry registry, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager,
            ScopesTreeViewKind kind, ScopesTreeViewOptions options, WrapperLinkDefinitionEnd? linkDefinitionEnd)
            : base(registry, subscriptionsManager, kind, options)
        {
            LinkDefinitionEnd = linkDefinitionEnd;
        }

        public WrapperLinkDefinitionEnd? LinkDefinitionEnd { get; }
    }
}
