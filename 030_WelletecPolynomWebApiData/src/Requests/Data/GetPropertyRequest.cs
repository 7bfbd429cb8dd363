/*
 * Identifies a property by three objects, an owner, a contract and a definition, each read through
 * IdentifiableObjectConverter. None has an initializer, so any of them missing from the body stays
 * null on the deserialized request.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
	public class GetPropertyRequest : WebApiRequest, IGetPropertyRequest
	{
		[JsonInclude]
		[JsonConverter(typeof(IdentifiableObjectConverter))]
		public IIdentifiableObject Owner { get; set; }

		[JsonInclude]
		[JsonConverter(typeof(IdentifiableObjectConverter))]
		public IIdentifiableObject Contract { get; set; }

		[JsonInclude]
		[JsonConverter(typeof(IdentifiableObjectConverter))]
		public IIdentifiableObject Definition { get; set; }
	}
}
