namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element
{
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Requests.Element;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание группы элементов.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateElementGroupRequest))]
	public interface ICreateElementGroupRequest : IWebApiRequest
	{
		/// <summary>
		/// Группа, в которую помещается данная группа.
		/// </summary>
		public IIdentifiableObject ParentGroup { get; set; }

		/// <summary>
		/// Имя создаваемой группы элементов.
		/// </summary>
		public string Name { get; set; }
	}
}
