namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Element;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание элемента.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateElementRequest))]
	public interface ICreateElementRequest : IWebApiRequest
	{
		/// <summary>
		/// Группа, в которую помещается элемент.
		/// </summary>
		public IIdentifiableObject ParentGroup { get; set; }

		/// <summary>
		/// Имя создаваемого элемента.
		/// </summary>
		public string Name { get; set; }
	}
}
