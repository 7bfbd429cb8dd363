/*
 * Links one document to a list of document owners. The list starts empty, so an omitted
 * DocumentOwners gives an empty list, while an omitted Document stays null.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Document
{
	public class LinkDocumentOwnersRequest : WebApiRequest, ILinkDocumentOwnersRequest
	{
		/// <inheritdoc />
		[JsonInclude]
		public IIdentifiableObject Document { get; set; }

		/// <inheritdoc />
		[JsonInclude]
		public List<IIdentifiableObject> DocumentOwners { get; set; } = [];
	}
}
