/*
 * Carries a concept appointer, an appointed concept and a flag. The two objects are read through
 * UnmanagedObjectIdentifierConverter, with the appointer and concept converters respectively.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Concept
{
	public class SetDisabledConceptRequest : WebApiRequest, ISetDisabledConceptRequest
	{
		[JsonInclude]
		[JsonConverter(typeof(UnmanagedObjectIdentifierConverter<ConceptAppointerConverter>))]
		public IIdentifiableObject ConceptAppointer { get; set; }

		[JsonInclude]
		[JsonConverter(typeof(UnmanagedObjectIdentifierConverter<ConceptConverter>))]
		public IIdentifiableObject AppointedConcept { get; set; }

		/// <summary>
		/// A body without IsDisabled yields false, so leaving the flag out reads the same as
		/// sending false.
		/// </summary>
		[JsonInclude]
		public bool IsDisabled { get; set; } = false;
	}
}
