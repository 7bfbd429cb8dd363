using Welletec.Polynom.Common.Values.Table;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>Для хранения вариативной информации о смешанном сравнении свойств типа Table</summary>
    public class TablePropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
    {
        /// <inheritdoc />
        protected override void FillReverseOperationsMap()
        {

        }
    }
}
