using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Models.Common
{
    /// <summary>
    /// Base of the request models; RequestValidationAttribute validates these.
    /// </summary>
    public class WebApiRequest : IWebApiRequest
    {
    }

    /// <summary>
    /// A request about one object, named by its type and object id.
    /// </summary>
    public class IdentifiableObjectRequest : WebApiRequest
    {
        public int ObjectId { get; set; }

        public IdentifiableObjectType TypeId { get; set; }
    }

    /// <summary>
    /// A request for one page of a list.
    /// </summary>
    public interface IPaginatedRequest
    {
        int PageNumber { get; set; }

        int PageSize { get; set; }
    }

    public class PaginatedRequest : WebApiRequest, IPaginatedRequest
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }

    /// <summary>
    /// Base of the response models.
    /// </summary>
    public class WebApiResponse
    {
    }
}
