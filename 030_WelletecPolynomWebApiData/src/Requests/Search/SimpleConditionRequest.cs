/*
 * Describes one simple search condition: an enabled switch, references to its definition and
 * target qualifier, integer operation and option codes, and a value reference.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Search;

    public class SimpleConditionRequest: WebApiRequest, ISimpleConditionRequest
    {
        public bool Enabled { get; set; }
        public IIdentifiableObject Definition { get; set; }
        public IIdentifiableObject SearchConditionTargetQualifier { get; set; }
        public int Operation { get; set; }
        public int Options { get; set; }
        /// <summary>
        /// The compared value is given as an identifiable reference, not as a literal.
        /// </summary>
        public IIdentifiableObject Value { get; set; }
    }
