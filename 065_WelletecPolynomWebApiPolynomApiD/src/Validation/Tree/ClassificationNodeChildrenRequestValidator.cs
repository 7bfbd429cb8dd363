/*
 * Validates a request for a classification node's children: the parent node object is required and
 * its ObjectId and TypeId are checked, while paging values pass unchecked.
 */
using Welletec.Polynom.Web.Api.Models.Tree;

using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree;

public class ClassificationNodeChildrenRequestValidator : AbstractValidator<ClassificationNodeChildrenRequest>
{
    public ClassificationNodeChildrenRequestValidator()
    {
        RuleFor(x => x.ParentNodeObject).NotEmpty();
        // When skips these checks on a null parent, whose absence NotEmpty above already reports;
        // an ObjectId of 0 or -3 fails here.
        RuleFor(x => x.ParentNodeObject.ObjectId).NotEmpty().GreaterThan(0).When(x => x.ParentNodeObject != null);
        RuleFor(x => x.ParentNodeObject.TypeId).NotEmpty().NotNull().IsInEnum().When(x => x.ParentNodeObject != null);

        RuleFor(x => x.PageNumber);
        RuleFor(x => x.PageSize);
    }
}
