/*
 * Unlinks documents from a document owner. The owner is read through IdentifiableObjectConverter
 * and the document list through IdentifiableObjectListConverter.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.DocumentOwner;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.DocumentOwner
{
    public class UnlinkDocumentsRequest : WebApiRequest, IUnlinkDocumentsRequest
    {
        [JsonInclude]
        [JsonConverter(typeof(IdentifiableObjectConverter))]
        public IIdentifiableObject DocumentOwnerObject { get; set; }

        /// <summary>
        /// Without an initializer, an omitted DocumentObjects stays null rather than becoming an
        /// empty list, and an omitted owner is null too.
        /// </summary>
        [JsonInclude]
        [JsonConverter(typeof(IdentifiableObjectListConverter))]
        public List<IIdentifiableObject> DocumentObjects { get; set; }
    }
}
