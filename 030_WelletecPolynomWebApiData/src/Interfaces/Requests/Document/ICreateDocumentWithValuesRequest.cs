namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document
{
	using System.Collections.Generic;
	using System.Text.Json.Serialization;
	using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
	using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
	using Welletec.Polynom.Web.Api.Data.Requests.Document;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
	using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

	/// <summary>
	/// Интерфейс запроса на создание документа с заполненными свойствами.
	/// </summary>
	/// <seealso cref="IWebApiRequest" />
	[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
	[JsonDerivedType(typeof(CreateDocumentWithValuesRequest))]
	public interface ICreateDocumentWithValuesRequest : IWebApiRequest
	{
		/// <summary>
		/// Группа, в которую помещается документ.
		/// </summary>
		IIdentifiableObject DocumentGroup { get; set; }
		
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
