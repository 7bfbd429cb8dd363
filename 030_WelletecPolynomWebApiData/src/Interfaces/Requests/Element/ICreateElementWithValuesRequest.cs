namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element
{
	using System.Collections.Generic;
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
	using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
	using Welletec.Polynom.Web.Api.Data.Requests.Element;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание элемента с заполненными свойствами.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateElementWithValuesRequest))]
	public interface ICreateElementWithValuesRequest : IWebApiRequest
	{
		/// <summary>
		/// Группа, в которую помещается элемент.
		/// </summary>
		IIdentifiableObject ElementGroup { get; set; }

		/// <summary>
		/// Коллекция заполненных свойств
		/// </summary>
		List<IPropertyValueItem> Properties { get; set; }

		/// <summary>
		/// ВИды свойств, указанных пользователем
		/// </summary>
		List<IIdentifiableObject> AddedOwnConcepts { get; set; }

		/// <summary>
		/// Значения
		/// </summary>
		IAblePropertyValuesRequest Values { get; set; }
	}
}
