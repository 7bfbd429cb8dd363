/*
 * Checks a storage migration request: the storage id must be non-null and contain at least one
 * non-whitespace character.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using System;
using System.Linq;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
	/// <summary>
	/// Валидация DTO запроса на миграцию хранения
	/// </summary>
	public class MigrateStorageRequestValidator : AbstractValidator<IMigrateStorageRequest>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public MigrateStorageRequestValidator()
		{
			// An id of "" or "   " fails the Must and gets the storage-id message; null gets
			// NotNull's.
			RuleFor(e => e.StorageId)
				.NotNull()
				.Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
				.WithMessage(x => ErrorStrings.StorageIdCannotBeEmpty);
		}
	}
}
