/*
 * Validates adding a file to a document: the target object id must be positive, its type must be a
 * defined enum value, and both dates must be set, while the file names are not checked.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.File;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.File;

public class AddToDocumentRequestValidator : AbstractValidator<AddToDocumentRequest>
{
    public AddToDocumentRequestValidator()
    {
        RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(default(int));
        RuleFor(x => x.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.FileName);
        RuleFor(x => x.TemporaryFileName);
        RuleFor(x => x.CreationDate).NotEmpty();
        RuleFor(x => x.ModificationDate).NotEmpty();
    }
}
