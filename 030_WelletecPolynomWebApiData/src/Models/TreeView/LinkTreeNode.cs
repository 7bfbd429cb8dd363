using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="ILinkTreeNode"/>
    public class LinkTreeNode : TreeNode, ILinkTreeNode 
    {
        /// <inheritdoc/>
        public List<INamedObject> Path { get; set; } = new List<INamedObject>();

        /// <inheritdoc/>
        public string Id { get; set; }

        /// <inheritdoc/>
        public LinkEndMultiplicity Multiplicity { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject LinkInstance { get; set; }

        /// <inheritdoc/>
        public ILink Link { get; set; }

        /// <inheritdoc/>
        public int TotalElementsCount { get; set; }

        /// <inheritdoc/>
        public Applicability Applicability { get; set; } = Applicability.Applicable;
    }
}
