namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Document;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание группы документов.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateDocumentGroupRequest))]
	public interface ICreateDocumentGroupRequest : IWebApiRequest
	{
		/// <summary>
		/// Группа, в которую помещается данная группа.
		/// </summary>
		public IIdentifiableObject ParentGroup { get; set; }

		/// <summary>
		/// Имя создаваемой группы документов.
		/// </summary>
		public string Name { get; set; }
	}
}
