using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
    /// <summary>
    /// Побитовые связки в выражении where. 
    /// 1) Условия, указанные в одной группе можно рассматривать как вычисляемое выражение, 
    ///  константа (integer) которого представляет собой результат логической операции &amp; над константами этих условий
    /// 2) Две группы условий можно рассматривать как условные выражения, 
    ///  образованные выражениями из каждой группы и операцией = или !=
    /// 3) Эти выражения связывают все образованные выражением операцией NOT EXISTS или EXISTS и константой 0.
    /// 4) Такие выражения связываются последующей логической операцией как в первом пункте.
    /// </summary>
    public interface ISqlSearchConditionGroups : IEnumerable<ISqlSearchConditionCollection>, ISqlCommandBuilder
    {
        /// <summary>
        /// Количество элементов в коллекции
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Коллекция условий, которой принадлежат группы
        /// </summary>
        ISqlSearchConditionCollection Owner { get; }

        /// <summary>
        /// Добавить новую группу условий
        /// </summary>
        ISqlSearchConditionCollection Add();

        /// <summary>
        /// Очищает коллекцию групп условий
        /// </summary>
        void Clear();
    }
}
