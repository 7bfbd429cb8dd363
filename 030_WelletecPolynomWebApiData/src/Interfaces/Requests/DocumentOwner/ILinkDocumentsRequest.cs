namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.DocumentOwner
{
	using System.Collections.Generic;
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.DocumentOwner;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на связывание документов с объектом владельцем документов.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(LinkDocumentsRequest))]
	public interface ILinkDocumentsRequest : IWebApiRequest
	{
		/// <summary>
		/// Объект владелец документа
		/// </summary>
		public IIdentifiableObject DocumentOwnerObject { get; set; }

		/// <summary>
		/// Документ.
		/// </summary>
		public List<IIdentifiableObject> DocumentObjects { get; set; }
	}
}
