using Welletec.Polynom.Web.Api.Data.Base;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.DocumentOwner;

public class LinkDocumentRequestValidator : AbstractValidator<Models.DocumentOwner.LinkDocumentRequest>
{
    public LinkDocumentRequestValidator()
    {
        // Both the document and its owner need a positive object id and a type id that is a
        // defined enum value.
        RuleFor(x => x.DocumentObject).NotEmpty();
        RuleFor(x => x.DocumentObject.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.DocumentObject.TypeId).NotNull().IsInEnum();
        RuleFor(x => x.DocumentOwnerObject).NotEmpty();
        RuleFor(x => x.DocumentOwnerObject.ObjectId).NotEmpty().GreaterThan(0);
        RuleFor(x => x.DocumentOwnerObject.TypeId).NotNull().IsInEnum();
    }
}
