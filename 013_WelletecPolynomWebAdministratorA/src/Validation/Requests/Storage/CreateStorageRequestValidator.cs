/*
 * Checks a create-storage request: name and data source must be non-blank, port and provider type
 * set.
 */
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
	/// <summary>
	/// Валидация DTO запроса на создание хранилища
	/// </summary>
	public class CreateStorageRequestValidator : AbstractValidator<ICreateStorageRequest>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public CreateStorageRequestValidator()
		{
			// Null passes the Must and is left to NotNull; "" and "  " both fail it, " a" passes.
			RuleFor(e => e.Name)
				.NotNull()
				.Must(name => name == null || !name.All(char.IsWhiteSpace));

			RuleFor(e => e.DataSource)
				.NotNull()
				.Must(dataSource => dataSource == null || !dataSource.All(char.IsWhiteSpace));

			RuleFor(e => e.Port).NotNull();
			RuleFor(e => e.ProviderType).NotNull();
		}
	}
}
