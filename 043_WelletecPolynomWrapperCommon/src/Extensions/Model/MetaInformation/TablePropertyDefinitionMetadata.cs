/*
 * Describes the Table property type by giving it a display name, a fixed identifier and its own
 * mixed-comparison category. Define adds nothing, so the type has no comparison operations or
 * options, and IsComparable reports false.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>Для хранения вариативной информации о типа свойства Table</summary>
    public class TablePropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        public TablePropertyDefinitionMetadata() : base(StringResources.MetaInformationTable, 0)
        {
            // The Define-then-bind order matches the other metadata types, even though Define adds
            // nothing here.
            Define();
            BindOperationsAndOptions();
        }

        /// <inheritdoc />
        internal sealed override void Define()
        {

        }

        /// <inheritdoc />
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Table;

        /// <inheritdoc />
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.Table;

        /// <inheritdoc />
        public override Guid Id => Guid.Parse("FC84CD14-8BEE-43AD-8665-FCC3187E6C9B");

        public override bool IsComparable => false;
    }
}
