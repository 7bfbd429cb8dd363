using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition
{
    /// <inheritdoc cref="IRemoveItemRequest" />
    public class RemoveItemRequest : WebApiRequest, IRemoveItemRequest
    {
        /// <inheritdoc/>
        public IIdentifiableObject Identifier { get; set; }

        /// <inheritdoc/>
        public string? StringValue { get; set; }

        /// <inheritdoc/>
        public int? IntegerValue { get; set; }

        /// <inheritdoc/>
        public double? DoubleValue { get; set; }

        /// <inheritdoc/>
        public bool? BoolValue { get; set; }
    }
}
