namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Text.Json.Serialization;
    using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
    using Welletec.Polynom.Web.Api.Data.Requests.Concept;
    using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на получение имён и кодов всех доступных видов свойств.
	/// </summary>
	/// <seealso cref="IWebApiRequest"/>
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(GetAllConceptsRequest))]
	public interface IGetAllConceptsRequest : IPaginatedRequest
	{
		/// <summary>
		/// Строка с параметрами фильтра
		/// </summary>
		string FilterString { get; set; }
	}
}
