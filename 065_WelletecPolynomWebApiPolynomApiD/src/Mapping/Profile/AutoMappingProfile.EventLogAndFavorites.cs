/*
 * Registers AutoMapper maps from Polynom API interfaces to web API data classes for event logs,
 * the event-log tree, external authorizations and favorites catalogs. Each private method adds its
 * maps to this profile through the CreateDefaultMap, CreateMap, CreateIdentifiableObjectMap and
 * CreateNamedObjectMap helpers. These methods must run while the profile is being constructed,
 * before the mapper configuration is built; otherwise the maps do not exist. Destination members
 * marked Ignore get nothing from the source, and the remaining members follow AutoMapper name
 * matching.
 */
using System;
using System.Linq;

using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.EventLog;
using Welletec.Polynom.Web.Api.Data.Security.ExternalAuthorizations;
using Welletec.Polynom.Web.Api.Data.Settings;
using Welletec.Polynom.Web.Api.Data.Tree;

using AutoMapper;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    public partial class AutoMappingProfile : AutoMapper.Profile
    {

        private void EventLogMapping()
        {
            // IconCode and IconColor are not filled from the source, so they keep whatever value
            // the destination object already holds.
            CreateDefaultMap<IAbleToHaveName, LoggedObject>()
                    .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                    .ForMember(dest => dest.IconColor, opt => opt.Ignore());
            // Name is ignored here as well, so only members of LoggedObject that match IApiObject
            // by name are copied.
            CreateDefaultMap<IApiObject, LoggedObject>()
                    .ForMember(dest => dest.Name, opt => opt.Ignore())
                    .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                    .ForMember(dest => dest.IconColor, opt => opt.Ignore());
            // SessionResult is mapped explicitly, while the icon fields are skipped as in the
            // other event-log maps.
            CreateDefaultMap<ISessionRecordsGroup, SessionRecordGroup>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dst => dst.SessionResult, opt => opt.MapFrom(src => src.SessionResult));
            CreateDefaultMap<ITransactionRecordsGroup, TransactionRecordGroup>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dst => dst.Result, opt => opt.MapFrom(src => src.Result))
                .ForMember(dst => dst.TransactionResult, opt => opt.MapFrom(src => src.TransactionResult));
            // Unlike the session and transaction groups, event records also ignore Name, so the
            // destination name is never set from the source.
            CreateDefaultMap<IEventRecord, EventRecord>()
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.Name, opt => opt.Ignore())
                .ForMember(dst => dst.Result, opt => opt.MapFrom(src => src.Result));
        }

        private void EventLogTreeMapping()
        {
            CreateDefaultMap<IEventLogRoot, EventLogRoot>();               
            // Uses plain CreateMap rather than CreateDefaultMap, so EventLogSettings gets only
            // AutoMapper's own conventions from IEventLogRoot.
            CreateMap<IEventLogRoot, EventLogSettings>();
            // Name comes from DisplayName instead of a same-named member, and the listed node
            // fields such as Leaf, Count and Reference are left unset.
            CreateDefaultMap<ITreeNode, EventLogTreeNode>()
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.DisplayName))
                .ForMember(dest => dest.Leaf, opt => opt.Ignore())
                .ForMember(dest => dest.Count, opt => opt.Ignore())
                .ForMember(dest => dest.DateTime, opt => opt.Ignore())
                .ForMember(dest => dest.UserName, opt => opt.Ignore())
                .ForMember(dest => dest.Reference, opt => opt.Ignore())
                .ForMember(dest => dest.FilterConditionApply, opt => opt.Ignore())
                .ForMember(dest => dest.IconColor, opt => opt.Ignore());
        }

        private void ExternalAuthorization()
        {
            CreateDefaultMap<IExternalAuthorization, ExternalAuthorization>();
            CreateDefaultMap<IBrokerConfiguration, BrokerConfiguration>();
            CreateDefaultMap<IRabbitMqConfiguration, RabbitMqConfiguration>();
            CreateDefaultMap<ISslConfiguration, SslConfiguration>();

            // Besides the direct type maps, each of the four configuration interfaces also gets an
            // identifiable-object map from the helper.
            CreateIdentifiableObjectMap<IExternalAuthorization>(); 
            CreateIdentifiableObjectMap<IBrokerConfiguration>();
            CreateIdentifiableObjectMap<IRabbitMqConfiguration>();
            CreateIdentifiableObjectMap<ISslConfiguration>();
        }

        private void FavoritesMapping()
        {
        }

        private void FavoritesCatalogMapping()
        {
            // Count is always mapped to null, and an empty or null source Name is replaced by the
            // fixed label literal; for example, Name "" yields that label, while "Work" stays
            // "Work".
            CreateDefaultMap<IFavoritesCatalog, FavoritesCatalog>()
                .ForMember(dest => dest.Count, opt => opt.MapFrom(src => (int?)null))
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => string.IsNullOrEmpty(src.Name) ? "Избранное" : src.Name))
                .ForMember(dest => dest.IconColor, opt => opt.Ignore())
                .ForMember(dest => dest.IconCode, opt => opt.Ignore())
                .ForMember(dest => dest.Path, opt => opt.Ignore())
                .ForMember(dest => dest.IsEntry, opt => opt.Ignore());

            // The catalog interface also gets both identifiable-object and named-object maps.
            CreateIdentifiableObjectMap<IFavoritesCatalog>();
            CreateNamedObjectMap<IFavoritesCatalog>();
        }
    }
}
