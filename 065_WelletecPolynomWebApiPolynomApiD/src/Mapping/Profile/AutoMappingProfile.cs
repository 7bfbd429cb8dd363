/*
 * Builds one AutoMapper profile that turns client API objects into the web API data classes. The
 * constructor calls one registration method per area, and each of them only adds maps to the
 * profile. Most maps go through a chain of generic helpers that all end in CreateDefaultMap, so
 * each such map fills TypeId from the source's ObjectType. Where the target is an interface, the
 * map builds the concrete class through the running mapper, so one concrete map serves both.
 */
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    using System.Linq.Expressions;
    using AutoMapper;
    using Welletec.Polynom.Api;
    using Welletec.Polynom.Web.Api.Data.Base;
    using Welletec.Polynom.Web.Api.Data.Classification;
    using Welletec.Polynom.Web.Api.Data.EventLog;
    using Welletec.Polynom.Web.Api.Data.Favorites;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
    using Welletec.Polynom.Web.Api.Data.Login;
    using Welletec.Polynom.Web.Api.Data.Tickets;

    /// <summary>
    /// Профиль для автомаппинга
    /// </summary>
    public partial class AutoMappingProfile : Profile
    {
        private const string partLibCode = "@PartLibCode";

        /// <summary>
        /// Maps multi-cataloged items to ClassificationObject. The six ignored members are left
        /// unset by this map, and AutoMapper's configuration check does not report them as
        /// unmapped.
        /// </summary>
        private void ClassificationObjectMapping()
        {
            CreateClassificationObjectMap<IMultiCatalogedItem>()
                .ForMember(dest => dest.Name, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.Applicability, opt => opt.Ignore())
                .ForMember(dest => dest.Entity, opt => opt.Ignore());
        }

        /// <summary>
        /// Each call only registers type maps and converts no data here, so the whole set is fixed
        /// once the profile is added to a mapper configuration.
        /// </summary>
        public AutoMappingProfile()
        {
            Common();
            ModelMaps();
            ClassificationObjectMapping();
            ReferenceMapping();
            CatalogMapping();
            GroupMapping();
            DocumentCatalogMapping();
            DocumentGroupMapping();
            ExternalAuthorization();
            FavoritesCatalogMapping();
            FavotitesGroupMapping();
            FavoritesItemMapping();
            ViewpointCatalogMapping();
            ViewpointGroupMapping();
            ConceptMapping();
            ContractMapping();
            ElementMapping();
            DocumentMapping();
            OwnedDocumentMapping();
            ViewpointMapping();
            FileMapping();
            PropertyOwnerMapping();
            PropertyOwnerRefMapping();
            ContractRefMapping();
            PropertyDefinitionCatalogMapping();
            PropertyDefinitionGroupMapping();
            PropertyDefinitionMapping();
            PropertyPropertyValueDataMapping();
            MeasureMapping();
            LinkMapping();
            FavoritesMapping();
            RecentItemMapping();
            ApplicableObjectMapping();
            FormulaMapping();
            TableMapping();
            TreeMapping();
            TicketMapping();
            BusinessProcessDisplayItemMapping();
            BusinessProcessCommandMapping();
            SecurityMapping();
            PermissionMapping();
            EventLogMapping();
            EventLogTreeMapping();
            UserOptionsMapping();
            LicenseMapping();
            RestrictedListMapping();
        }

        private void ApplicableObjectMapping()
        {
            // Both sources target ApplicableObject, but each map leaves out a different member:
            // Applicability for groups and Name for applicable API objects.
            CreateDefaultMap<IBaseGroup, ApplicableObject>()
                .ForMember(dest => dest.Applicability, opt => opt.Ignore());

            CreateDefaultMap<IApplicableApiObject, ApplicableObject>()
                .ForMember(dest => dest.Name, opt => opt.Ignore());
        }

        private void Common()
        {
            ApiObjectMembers();

            // IApiObject
            CreateIdentifiableObjectMap<IApiObject>();

            // Профиль подключения
            CreateMap<ISessionDefinition, StorageDefinition>();
        }

        /// <summary>
        /// Base of every helper below. Despite its name, the lambda parameter dest in MapFrom is
        /// the source object.
        /// </summary>
        private IMappingExpression<TSource, TDestination> CreateDefaultMap<TSource, TDestination>()
            where TSource : IApiObject
            where TDestination : IIdentifiableObject
        {
            // The enum cast keeps the numeric value. If ObjectType holds 3, TypeId becomes
            // IdentifiableObjectType value 3, so the two enums have to match value for value.
            return CreateMap<TSource, TDestination>()
                .ForMember(dest => dest.TypeId, opt => opt.MapFrom(dest => (IdentifiableObjectType)dest.ObjectType));
        }

        private IMappingExpression<TSource, TImplementation> CreateDefaultMap<TSource, TDestination, TImplementation>()
            where TSource : IApiObject
            where TDestination : IIdentifiableObject
            where TImplementation : TDestination
        {
            // The concrete map is returned so callers can add member settings to it. The interface
            // map only constructs its result by calling the mapper for the concrete pair, so those
            // settings also apply when a caller asks for TDestination.
            var mapping = CreateDefaultMap<TSource, TImplementation>();
            CreateDefaultMap<TSource, TDestination>().ConstructUsing((src, context) => context.Mapper.Map<TSource, TImplementation>(src));
            return mapping;
        }

        /// <summary>
        /// Lets the source be mapped either to the IIdentifiableObject interface or to the
        /// IdentifiableObject class, and both give an IdentifiableObject instance.
        /// </summary>
        private IMappingExpression<TSource, IdentifiableObject> CreateIdentifiableObjectMap<TSource>()
            where TSource : IApiObject
        {
            return CreateDefaultMap<TSource, IIdentifiableObject, IdentifiableObject>();
        }

        /// <summary>
        /// The source only has to be able to carry a name (the client API's objects carry it on their
        /// classes, read by ApiObjectMembers). The target is always a NamedObject.
        /// </summary>
        private IMappingExpression<TSource, NamedObject> CreateNamedObjectMap<TSource>()
            where TSource : IApiObject
        {
            return CreateDefaultMap<TSource, NamedObject>();
        }

        /// <summary>
        /// Unlike the named-object helper, this one needs the source to be an ILocateableApiObject.
        /// </summary>
        private IMappingExpression<TSource, ClassifiableObject> CreateClassifiableObjectMap<TSource>()
            where TSource : ILocateableApiObject
        {
            return CreateDefaultMap<TSource, ClassifiableObject>();
        }

        private IMappingExpression<TSource, ClassificationObject> CreateClassificationObjectMap<TSource>()
            where TSource : ILocateableApiObject
        {
            return CreateDefaultMap<TSource, ClassificationObject>();
        }

        private void BusinessProcessCommandMapping()
        {
            // IsUserChangeNeeded is always set to false, whatever the source object holds.
            CreateDefaultMap<IBusinessProcessCommand, BusinessProcessCommand>()
                .ForMember(dest => dest.IsUserChangeNeeded, opt => opt.MapFrom(src => false));

            // Also registers the same source for the identifiable-object targets, so a command can
            // be mapped where only the general type is expected.
            CreateIdentifiableObjectMap<IBusinessProcessCommand>();
        }

        private void BusinessProcessDisplayItemMapping()
        {
            CreateDefaultMap<IBusinessProcessDisplayItem, BusinessProcessDisplayItem>()
                .ForMember(dest => dest.DateOfCompletion, opt => opt.AllowNull());

            CreateIdentifiableObjectMap<IBusinessProcessDisplayItem>();
        }
    }
}
