using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition
{
    /// <inheritdoc cref="IUpdateColumnRequest"/>
    public class UpdateColumnRequest : WebApiRequest, IUpdateColumnRequest
    {
        /// <inheritdoc/>
        public Optional<IAblePropertyValues?> Values { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject? Identifier { get; set; }

        /// <inheritdoc/>
        public IIdentifiableObject? ColumnIdentifier { get; set; }

        /// <inheritdoc/>
        public Optional<string?> NameInTable { get; set; }

        /// <inheritdoc/>
        public Optional<bool> IsDefaultIfEmpty { get; set; }

        /// <inheritdoc/>
        public Optional<bool> IsMandatory { get; set; }

        /// <inheritdoc/>
        public Optional<bool> IsUnique { get; set; }

        /// <inheritdoc/>
        public Optional<bool> IsUniqueInTable { get; set; }

        /// <inheritdoc/>
        public Optional<bool> IsDynamic { get; set; }

        /// <inheritdoc/>
        public Optional<bool> IsIndexable { get; set; }

        /// <inheritdoc/>
        public Optional<bool> IsHidden { get; set; }

        /// <inheritdoc/>
        public Optional<bool> IsReadOnly { get; set; }
    }
}
