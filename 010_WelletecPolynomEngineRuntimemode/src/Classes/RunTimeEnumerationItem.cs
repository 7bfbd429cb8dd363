using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Runtimemodel.Classes
{
    /// <summary>
    /// Класс реализации элемента перечисления времени исполнения.
    /// </summary>
    internal class RunTimeEnumerationItem : RunTimeElement, IRunTimeEnumerationItem
    {
        #region Constructors

        /// <summary>
        /// Создает новый экземпляр элемента атрибута времени исполнения.
        /// </summary>
        /// <param name="owner">Владелец элемента перечисления.</param>
        /// <param name="source">Описание в метамодели.</param>
        public RunTimeEnumerationItem(IRunTimeElement owner, IEnumerationItem source) : base(owner, source)
        {
            // The value is copied once from the metamodel item and never changes afterwards.
            Value = source.Value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Значение элемента перечисления.
        /// </summary>
        public int Value { get; }

        #endregion
    }
}
