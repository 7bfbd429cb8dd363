/*
 * Adds a node object to the formula tree request. It has no initializer, so a new instance holds
 * null there until it is set.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using System.ComponentModel.DataAnnotations;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class FormulaTreeNodeChildrenRequest : FormulaTreeRequest
    {
        public IdentifiableObjectRequest NodeObject { get; set; }
    }
}
