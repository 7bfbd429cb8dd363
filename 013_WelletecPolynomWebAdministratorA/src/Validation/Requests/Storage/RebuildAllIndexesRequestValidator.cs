using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using System;
using System.Linq;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
	/// <summary>
	/// Валидация DTO запроса на полная перестройка всех индексов БД
	/// </summary>
	public class RebuildAllIndexesRequestValidator : AbstractValidator<IRebuildAllIndexesRequest>
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public RebuildAllIndexesRequestValidator()
		{
			// This is the same check as for migration; whitespace-only or empty ids are rejected
			// with StorageIdCannotBeEmpty.
			RuleFor(e => e.StorageId)
				.NotNull()
				.Must(userName => userName == null || !userName.All(char.IsWhiteSpace))
				.WithMessage(x => ErrorStrings.StorageIdCannotBeEmpty);
		}
	}
}
