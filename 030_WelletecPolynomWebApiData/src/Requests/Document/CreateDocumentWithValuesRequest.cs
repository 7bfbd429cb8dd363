/*
 * Creates a document in DocumentGroup together with property value items, own concepts to add, and
 * an AblePropertyValuesRequest of values.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Document
{
    public class CreateDocumentWithValuesRequest : WebApiRequest, ICreateDocumentWithValuesRequest
    {
        [JsonInclude]
        public IIdentifiableObject DocumentGroup { get; set; }

        /// <summary>
        /// The two lists and Values start as empty lists and a new AblePropertyValuesRequest, so a
        /// body that leaves them out still yields non-null members. Only DocumentGroup can arrive
        /// null.
        /// </summary>
        [JsonInclude]
        public List<IPropertyValueItem> Properties { get; set; } = [];

        [JsonInclude]
        public List<IIdentifiableObject> AddedOwnConcepts { get; set; } = [];

        [JsonInclude]
        public IAblePropertyValuesRequest Values { get; set; } = new AblePropertyValuesRequest();
    }
}
