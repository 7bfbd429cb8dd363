using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Класс реализации атрибута перечисления времени исполнения.
    /// </summary>
    internal class RunTimeEnumeratedAttribute : RunTimeClassifierAttribute, IRunTimeEnumeratedAttribute
    {
        #region ctor

        /// <summary>
        /// Создает новый экземпляр атрибута перечисления времени исполнения.
        /// </summary>
        /// <param name="owner">Владелец атрибута перечисления.</param>
        /// <param name="source">Описание элемента в метамодели.</param>
        public RunTimeEnumeratedAttribute(IRunTimeClassifier owner, IClassAttribute source) : base(owner, source)
        {
            // Enumeration values are carried as int, matching the int value of each enumeration
            // item.
            TargetType = typeof(int);
        }

        #endregion
    }
}
