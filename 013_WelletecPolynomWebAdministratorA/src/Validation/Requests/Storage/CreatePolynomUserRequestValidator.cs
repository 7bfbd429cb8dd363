/*
 * Checks a Polynom login request: non-blank storage id and password, and a password matching its
 * confirmation.
 */
using System;
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
	/// <summary>
	/// Валидация DTO запроса на создание пользователя (login) Polynom
	/// </summary>
	public class CreatePolynomUserRequestValidator : AbstractValidator<ICreatePolynomUserRequest>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public CreatePolynomUserRequestValidator()
		{
			// Unlike the other rules, null fails this Must as well as NotNull.
			RuleFor(e => e.StorageId)
				.NotNull()
				.Must(userName => userName != null && !userName.All(char.IsWhiteSpace))
				.WithMessage(x => ErrorStrings.StorageIdCannotBeEmpty);

			RuleFor(e => e.Password)
				.NotNull()
				.Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
				.WithMessage(x => ErrorStrings.PasswordCannotBeEmpty);

			// Separate rule on the same property: a mismatch with ConfirmPassword gets its own
			// error alongside any blank-password error.
			RuleFor(e => e.Password)
				.Equal(e => e.ConfirmPassword)
				.WithMessage(x => ErrorStrings.PasswordCannotBeEqual);
		}
	}
}
