/*
 * Names a new document and the group it goes into. ParentGroup carries no converter attribute, so
 * the serializer options must build its interface type. An omitted name or group stays null.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Document
{
    public class CreateDocumentRequest : WebApiRequest, ICreateDocumentRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject ParentGroup { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public string Name { get; set; }
    }
}
