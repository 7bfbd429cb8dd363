namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept
{
	using System.Collections.Generic;
	using System.Text.Json.Serialization;

	using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
	using Welletec.Polynom.Web.Api.Data.Requests.Data;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса изменения порядка назначенных видов свойств в виде назначения.
	/// </summary>
	/// <seealso cref="IWebApiRequest"/>
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(AppointedConceptsOrderRequest))]
	public interface IAppointedConceptsOrderRequest : IIdentifierRequest
	{
		/// <summary>
		/// Коды назначенных видов свойства, расположенных в нужном порядке.
		/// </summary>
		List<int> AppointedConcepts { get; set; }
	}
}
