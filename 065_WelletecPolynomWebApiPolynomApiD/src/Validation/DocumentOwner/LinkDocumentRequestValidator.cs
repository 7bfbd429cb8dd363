/*
 * Checks a LinkDocumentsRequest: the document list must be non-empty, each entry needs a positive
 * ObjectId and a defined TypeId, and the owner object must pass the same checks.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.DocumentOwner;

public class LinkDocumentRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Data.Requests.DocumentOwner.LinkDocumentsRequest>
{
    public LinkDocumentRequestValidator()
    {
        RuleFor(x => x.DocumentObjects).NotEmpty();
        RuleForEach(x => x.DocumentObjects).ChildRules(item => { item.RuleFor(i => i.ObjectId).NotEmpty().GreaterThan(0);
        item.RuleFor(i => i.TypeId).NotNull().IsInEnum(); });
        RuleFor(x => x.DocumentOwnerObject).NotEmpty();
        // The When guards skip the owner's fields while it is null, so a missing owner is reported
        // only by the NotEmpty rule above.
        RuleFor(x => x.DocumentOwnerObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.DocumentOwnerObject != null);
        RuleFor(x => x.DocumentOwnerObject.TypeId).NotNull().IsInEnum().When(x => x.DocumentOwnerObject != null);
    }
}
