/*
 * Validates a request to create a blank storage. StorageId and InitialCatalog must each be
 * non-null and must contain at least one character that is not whitespace.
 */
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Localization.Resources;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
    /// <summary>
    /// Валидатор запросов на создание чистого хранилища.
    /// </summary>
    public class CreateBlankRequestValidator : AbstractValidator<ICreateBlankRequest>
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public CreateBlankRequestValidator()
        {
            // With Cascade Stop, a null value reports only the NotNull message and the whitespace
            // check is skipped. For example, "\t " fails Must, and "db1" passes.
            RuleFor(e => e.StorageId)
                .Cascade(CascadeMode.Stop)
                .NotNull().WithMessage(ErrorStrings.StorageIdCannotBeEmpty)
                .WithMessage(ErrorStrings.StorageIdCannotBeEmpty)
                .Must(userName => !userName.All(char.IsWhiteSpace)).WithMessage(ErrorStrings.StorageIdCannotBeEmpty);

            // Same check as StorageId. An empty string fails too, because All returns true on an
            // empty sequence.
            RuleFor(e => e.InitialCatalog)
                .Cascade(CascadeMode.Stop)
                .NotNull().WithMessage(ErrorStrings.InitialCatalogConnotBeEmpty)
                .WithMessage(ErrorStrings.InitialCatalogConnotBeEmpty)
                .Must(userName => !userName.All(char.IsWhiteSpace)).WithMessage(ErrorStrings.InitialCatalogConnotBeEmpty); ;
        }
    }
}
