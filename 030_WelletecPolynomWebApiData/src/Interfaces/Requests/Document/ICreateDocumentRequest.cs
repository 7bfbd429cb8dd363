namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Document;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание документа.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateDocumentRequest))]
	public interface ICreateDocumentRequest : IWebApiRequest
	{
		/// <summary>
		/// Группа, в которую помещается документ.
		/// </summary>
		public IIdentifiableObject ParentGroup { get; set; }

		/// <summary>
		/// Имя создаваемого документа.
		/// </summary>
		public string Name { get; set; }
	}
}
