using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Validation rules for check OwnConceptPropertySourceRequest request
    /// </summary>
    public class OwnConceptPropertySourceRequestValidator : AbstractValidator<OwnConceptPropertySourceRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OwnConceptPropertySourceRequestValidator"/> class
        /// </summary>
        public OwnConceptPropertySourceRequestValidator()
        {
            // The checks on Identifier's fields reach through Identifier, so a null Identifier
            // must be reported by this rule.
            RuleFor(x => x.Identifier).NotEmpty();
            RuleFor(x => x.Identifier.ObjectId).NotEmpty().GreaterThan(0).When(x => x.Identifier != null);
            RuleFor(x => x.Identifier.TypeId).NotNull().IsInEnum().When(x => x.Identifier != null);
            // Paging values are accepted as sent, with no range applied.
            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }
    }
}
