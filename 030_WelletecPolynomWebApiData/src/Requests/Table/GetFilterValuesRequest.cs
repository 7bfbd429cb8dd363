/*
 * Carries one property qualifier reference for a filter-values query; it stays null until the
 * caller assigns it.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Table;
public class GetFilterValuesRequest : IGetFilterValuesRequest {
    public IIdentifiableObject PropertyQualifier { get; set; }
}
