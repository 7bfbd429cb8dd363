/*
 * Holds only the target concept property source; this class adds no unit value of its own. With no
 * converter attribute, the interface-typed property is read through the serializer options'
 * converters and stays null if absent.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource
{
    public class SetDefaultMeasureUnitForAllValuesConceptPropertySourceRequest : WebApiRequest, ISetDefaultMeasureUnitForAllValuesConceptPropertySourceRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject ConceptPropertySource { get; set; }
    }
}
