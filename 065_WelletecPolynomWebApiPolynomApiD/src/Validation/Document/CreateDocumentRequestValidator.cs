/*
 * Requires a ParentGroup with a positive ObjectId. The When guard stops the ObjectId rule from
 * reading through a null ParentGroup, which NotEmpty already reports.
 */
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Requests.Document;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Document
{
    public class CreateDocumentRequestValidator : AbstractValidator<CreateDocumentRequest>
    {
        public CreateDocumentRequestValidator()
        {
            RuleFor(x => x.ParentGroup).NotEmpty();
            RuleFor(x => x.ParentGroup.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ParentGroup != null);

            RuleFor(x => x.Name);
        }
    }
}
