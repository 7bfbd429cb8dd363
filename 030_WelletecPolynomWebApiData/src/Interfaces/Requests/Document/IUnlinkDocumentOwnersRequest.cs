namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document
{
	using System.Collections.Generic;
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Document;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на удаление связей документов с объектом владельцем документов.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(UnlinkDocumentOwnersRequest))]
	public interface IUnlinkDocumentOwnersRequest : IWebApiRequest
	{
		/// <summary>
		/// Документ.
		/// </summary>
		public IIdentifiableObject Document { get; set; }

		/// <summary>
		/// Объекты владельцы документа.
		/// </summary>
		public List<IIdentifiableObject> DocumentOwners { get; set; }
	}
}
