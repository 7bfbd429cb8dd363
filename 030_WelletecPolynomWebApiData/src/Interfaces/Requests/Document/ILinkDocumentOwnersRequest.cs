namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document
{
	using System.Collections.Generic;
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Document;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на связывание документов с объектом владельцем документов.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(LinkDocumentOwnersRequest))]
	public interface ILinkDocumentOwnersRequest : IWebApiRequest
	{
		/// <summary>
		/// Документ.
		/// </summary>
		public IIdentifiableObject Document { get; set; }

		/// <summary>
		/// Объект владелец документа.
		/// </summary>
		public List<IIdentifiableObject> DocumentOwners { get; set; }
	}
}
