/*
 * Carries one appointed concept, read through UnmanagedObjectIdentifierConverter with the concept
 * converter, plus an inheritable flag.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Concept
{
	public class SetInheritableConceptRequest : WebApiRequest, ISetInheritableConceptRequest
	{
		[JsonInclude]
		[JsonConverter(typeof(UnmanagedObjectIdentifierConverter<ConceptConverter>))]
		public IIdentifiableObject AppointedConcept { get; set; }

		/// <summary>
		/// Defaults to false, so a body that omits IsInheritable cannot be told apart from one
		/// sending false.
		/// </summary>
		[JsonInclude]
		public bool IsInheritable { get; set; } = false;
	}
}
