using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Узел системы безопасности для представления.
    /// </summary>
    public interface IConceptSecurityTreeNode
    {
        /// <summary>
        /// Концепт представления.
        /// </summary>
        IConcept Concept { get; }

        /// <summary>
        /// Дочерние элементы.
        /// </summary>
        List<IConceptSecurityTreeNode> Children { get; }

        /// <summary>
        /// Вставка в дерево.
        /// </summary>
        /// <param name="concept"></param>
        void InsertInTree(IConcept concept);

        /// <summary>
        /// Вычисление прав.
        /// </summary>
        /// <param name="securities"></param>
        /// <returns></returns>
        Dictionary<IConcept, List<IStructureConceptRight>> CalculateRights(IList<IStructureConceptSecurity> securities);
    }
}
