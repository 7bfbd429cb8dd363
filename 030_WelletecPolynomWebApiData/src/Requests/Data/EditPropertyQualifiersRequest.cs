/*
 * Pairs an integer comparing condition definition end id with a property qualifier object. An
 * omitted id reads as 0, and an omitted object reads as null.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Link;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
	public class EditPropertyQualifiersRequest : WebApiRequest, IEditPropertyQualifiersRequest
	{
		[JsonInclude]
		public int ComparingConditionDefinitionEndId { get; set; }

		[JsonInclude]
		public IIdentifiableObject PropertyQualifierIdentifier { get; set; }
	}
}
