using Welletec.Polynom.Web.Api.Models.Tree;
using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    /// <summary>
    /// Validation rules for check LinkTreeNodeRequest request
    /// </summary>
    public class LinkTreeNodeRequestValidator : AbstractValidator<LinkTreeNodeRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkTreeNodeRequestValidator"/> class
        /// </summary>
        public LinkTreeNodeRequestValidator()
        {
            // NotEmpty rejects the default value, so zero already fails here; GreaterThan(0) adds
            // the rejection of negative identifiers.
            RuleFor(x => x.ElementId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.LinkDefinitionEndId).NotEmpty().GreaterThan(0);
            RuleFor(x => x.ObjectId).NotEmpty().GreaterThan(0);
            // IsInEnum rejects numeric values cast into the enum type that match no declared
            // member.
            RuleFor(x => x.TypeId).NotNull().IsInEnum();
        }
    }
}
