/*
 * Partial update of one concept property source. ConceptPropertySource picks the target, and every
 * other member is an Optional read by a converter: OptionalConverter<T> for the twelve boolean
 * flags and Position, and OptionalObjectIdentifierConverter for the default measure unit and
 * default property value. System.Text.Json calls a property's converter only when that property
 * appears in the body. Each field left out therefore keeps its default Optional value, while each
 * one sent goes through its converter.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource
{
    /// <summary>
    /// Of the sixteen members declared here, only ConceptPropertySource is a plain
    /// IIdentifiableObject without a converter attribute; it relies on the serializer options and
    /// stays null when omitted. For example, a body holding just the target and IsHidden runs
    /// OptionalConverter&lt;bool&gt; once and leaves the other fourteen Optional members at their
    /// defaults.
    /// </summary>
    public class UpdateConceptPropertySourceRequest : WebApiRequest, IUpdateConceptPropertySourceRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject ConceptPropertySource { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsMandatory { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsHidden { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsSpecial { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsUnique { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsIndexable { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsDynamic { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsDisplayedForSelection { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsSetBeforeApplying { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsReadOnly { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<int>))]
        public Optional<int> Position { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsDefaultIfEmpty { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalObjectIdentifierConverter))]
        public Optional<IIdentifiableObject> DefaultMeasureUnit { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalObjectIdentifierConverter))]
        public Optional<IIdentifiableObject> DefaultPropertyValue { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsUsedInModelFamiliesDefault { get; set; }

        /// <inheritdoc/>
        [JsonConverter(typeof(OptionalConverter<bool>))]
        public Optional<bool> IsNameManuallySet { get; set; }
    }
}
