/*
 * Validates a concept property source tree request, requiring Options and FilterOptions to be
 * defined enum values and leaving FilterString, PageNumber and PageSize unchecked.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using FluentValidation;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree
{
    public class ConceptPropertySourceTreeRequestValidator : AbstractValidator<Welletec.Polynom.Web.Api.Models.Tree.ConceptPropertySourceTreeRequest>
    {
        public ConceptPropertySourceTreeRequestValidator()
        {
            RuleFor(x => x.Options).NotNull().IsInEnum();
            RuleFor(x => x.FilterString);
            RuleFor(x => x.FilterOptions).NotNull().IsInEnum();

            RuleFor(x => x.PageNumber);
            RuleFor(x => x.PageSize);
        }

        /// <summary>
        /// These properties repeat the request shape; the FilterOptions default is Name and
        /// FilterString defaults to an empty string.
        /// </summary>
        public ConceptPropertySourcesTreeOptions Options { get; set; }
        /// <summary>
        /// The rules read their values from the request being validated, not from these properties
        /// on the validator itself, so the defaults set here do not change any validation result.
        /// </summary>
        public string FilterString { get; set; } = "";
        public Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions FilterOptions { get; set; } = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions.Name;
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
