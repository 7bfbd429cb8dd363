/*
 * Names a new document group and its parent group. ParentGroup has no converter attribute, so
 * reading it relies on the serializer options, and either value is null if omitted.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Document
{
    public class CreateDocumentGroupRequest : WebApiRequest, ICreateDocumentGroupRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject ParentGroup { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public string Name { get; set; }
    }
}
