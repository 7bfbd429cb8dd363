/*
 * Requires an owner object and a non-empty set of document objects. Each object needs a positive
 * ObjectId and a TypeId that is a defined enum member.
 */
using FluentValidation;

using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.DocumentOwner;

public class UnlinkDocumentRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Data.Requests.DocumentOwner.UnlinkDocumentsRequest>
{
    public UnlinkDocumentRequestValidator()
    {
        RuleFor(x => x.DocumentOwnerObject).NotEmpty();

        RuleFor(x => x.DocumentOwnerObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.DocumentOwnerObject != null);
        RuleFor(x => x.DocumentOwnerObject.TypeId).NotNull().IsInEnum().When(x => x.DocumentOwnerObject != null);

        RuleFor(x => x.DocumentObjects).NotEmpty();

        // ChildRules applies the same ObjectId and TypeId checks to every item. The NotEmpty rule
        // above already makes a null or empty DocumentObjects fail.
        RuleForEach(x => x.DocumentObjects).ChildRules(item => { item.RuleFor(i => i.ObjectId).NotEmpty().GreaterThan(0);
        item.RuleFor(i => i.TypeId).NotNull().IsInEnum(); });
    }
}
