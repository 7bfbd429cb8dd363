namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Text.Json.Serialization;
    using Welletec.Polynom.Web.Api.Data.Requests.Concept;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание вида свойства.
	/// </summary>
	/// <seealso cref="IWebApiRequest"/>
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateConceptRequest))]
	public interface ICreateConceptRequest : IWebApiRequest
	{
		/// <summary>
		/// Группа, в которой создаётся вид свойства.
		/// </summary>
		IIdentifiableObject Parent { get; set; }

		/// <summary>
		/// Имя создаваемого вида свойства.
		/// </summary>
		string Name { get; set; }
	}
}
