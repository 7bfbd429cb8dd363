/*
 * Checks a create-from-template request: storage id and initial catalog must hold a non-whitespace
 * character, and a template must be given.
 */
using System;
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
	/// <summary>
	/// Валидация DTO запроса на создание БД из шаблона
	/// </summary>
	public class CreateFromTemplateRequestValidator : AbstractValidator<ICreateFromTemplateRequest>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public CreateFromTemplateRequestValidator()
		{
			// Null passes the Must so only NotNull reports it; an empty string fails, since All is
			// true for no characters.
			RuleFor(e => e.StorageId)
				.NotNull()
				.Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
				.WithMessage(x => ErrorStrings.StorageIdCannotBeEmpty);

			RuleFor(e => e.InitialCatalog)
				.NotNull()
				.Must(userName => userName == null || !userName.All(char.IsWhiteSpace));

			RuleFor(e => e.DatabaseTemplate)
				.NotNull();
		}
	}
}
