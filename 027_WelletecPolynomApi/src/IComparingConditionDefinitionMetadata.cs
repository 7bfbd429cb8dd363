using System.Collections.Generic;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Метаинформация определения сравнения
    /// </summary>
    public interface IComparingConditionDefinitionMetadata
    {
        /// <summary>
        /// Метаинформация операции сравнения
        /// </summary>
        IList<ICompareOperationMetadata> CompareOperationsMetadata { get; }
    }
}
