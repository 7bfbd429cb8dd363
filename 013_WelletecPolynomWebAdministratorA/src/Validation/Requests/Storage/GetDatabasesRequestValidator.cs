/*
 * Checks a database-list request: provider type and port set; data source, user name and password
 * non-blank.
 */
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
	/// <summary>
	/// Валидация DTO запроса на получение списка доступных БД
	/// </summary>
	public class GetDatabasesRequestValidator : AbstractValidator<IGetDatabasesRequest>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public GetDatabasesRequestValidator()
		{
			RuleFor(e => e.ProviderType)
				.NotNull();

			// No custom message, so a blank data source gets the Must's default error.
			RuleFor(e => e.DataSource)
				.NotNull()
				.Must(userName => userName == null || !userName.All(char.IsWhiteSpace));

			RuleFor(e => e.Port).NotNull();

			// Each WithMessage replaces only the message of the Must before it; a null user name
			// still reports NotNull's default message.
			RuleFor(e => e.UserName)
				.NotNull()
				.Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
				.WithMessage(x => ErrorStrings.UserNameIsEmpty);

			RuleFor(e => e.Password)
				.NotNull()
				.Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
				.WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);
		}
	}
}
