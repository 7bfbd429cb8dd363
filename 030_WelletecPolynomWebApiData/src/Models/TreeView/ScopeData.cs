using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView
{
    /// <inheritdoc cref="IScopeData"/>
    public class ScopeData : IScopeData 
    {
        /// <inheritdoc cref="IScopeData.Identifier"/>
        public Optional<IIdentifiableObject> Identifier { get; set; }

        /// <inheritdoc cref="IScopeData.Location"/>
        public Optional<string> Location { get; set; }
    }
}
