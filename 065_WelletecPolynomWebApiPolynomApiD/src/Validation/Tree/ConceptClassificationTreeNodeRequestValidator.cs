/*
 * Validates a request for one node of the concept classification tree, combining the node-object
 * checks used for child requests with the Options, FilterOptions and FilterString rules of the
 * tree request.
 */
using Welletec.Polynom.Web.Api.Models.Tree;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree;

public class ConceptClassificationTreeNodeRequestValidator : AbstractValidator<ConceptClassificationTreeNodeRequest>
{
    public ConceptClassificationTreeNodeRequestValidator()
    {
        RuleFor(x => x.NodeObject).NotEmpty();
        // When skips these checks on a null NodeObject, so its members are not read; the NotEmpty
        // rule above reports the missing object.
        RuleFor(x => x.NodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.NodeObject != null);
        RuleFor(x => x.NodeObject.TypeId).NotEmpty().NotNull().IsInEnum().When(x => x.NodeObject != null);

        RuleFor(x => x.Options).NotNull().IsInEnum();
        RuleFor(x => x.FilterString);
        RuleFor(x => x.FilterOptions).NotNull().IsInEnum();
    }
}
