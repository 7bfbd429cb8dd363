/*
 * Registers, within one part of a partial AutoMapper profile, the maps from Polynom API ticket
 * interfaces to the web API's ticket, message, base-info and search-result types. Most members are
 * copied by the shared default map. Dates, names and numbers go through the profile's common
 * helpers. Description comes from an extension call, and message bodies are reduced to plain text.
 * The linked ticket object, the structure item, nested messages and the base-info icon are
 * ignored, so these maps leave them unset.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using AutoMapper;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Response;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.Data.Tickets;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile
{
    /// <summary>
    /// Профиль маппинга для AutoMapper
    /// </summary>
    public partial class AutoMappingProfile : AutoMapper.Profile
    {
        /// <summary>
        /// Маппинг для заявок
        /// </summary>
        private void TicketMapping()
        {
            // Из API напрямую
            CreateDefaultMap<ITicket, Ticket>()
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.GetDescription()))
                .ForMember(dest => dest.TicketObject, opt => opt.Ignore())
                .ForMember(dest => dest.StructureItem, opt => opt.Ignore())
                .ForMember(dest => dest.DateOfStart, opt => DefaultDateMap(opt))
                .ForMember(dest => dest.DateOfCompletion, opt => DefaultDateMap(opt))
                .ForMember(dest => dest.PlannedDateOfCompletion, opt => DefaultDateMap(opt));
            // Из API напрямую
            CreateDefaultMap<ITicketMessage, TicketMessage>()
                .ForMember(dest => dest.Body, opt => opt.MapFrom(src => src.Body.ToPlainText()))
                .ForMember(dest => dest.Messages, opt => opt.Ignore());

            // Из API напрямую
            CreateDefaultMap<IPropertyOwner, TicketBaseInfo>()
                .ForMember(dest => dest.Name, opt => DefaultNameMap(opt))
                .ForMember(dest => dest.Number, opt => DefaultNumberMap(opt))
                .ForMember(dest => dest.IconCode, opt => opt.Ignore());

            // Every ticket search result gets the same constant icon code, whatever the source
            // ticket holds. The icon colour is ignored, so it keeps the destination's own value.
            CreateDefaultMap<ITicket, SearchResultTicket>()
                .ForMember(dest => dest.IconCode, opt => opt.MapFrom(src => 58679))
                .ForMember(dest => dest.IconColor, opt => opt.Ignore());
        }
    }
}
