/*
 * Validates adding a file to a ticket: ObjectId must be positive and TypeId must be a defined enum
 * value, while FileName and TemporaryFileName pass unchecked.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.File;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.File;

public class AddToTicketRequestValidator : AbstractValidator<AddToTicketRequest>
{
    public string TemporaryFileName { get; set; } = string.Empty;

    public AddToTicketRequestValidator()
    {
        RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(default(int));
        // IsInEnum rejects a number cast to the enum type that matches no defined member.
        RuleFor(x => x.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.FileName);
        RuleFor(x => x.TemporaryFileName);
    }
}
