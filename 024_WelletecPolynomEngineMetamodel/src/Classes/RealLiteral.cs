using System.Globalization;
using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Literal holding a Double; text is read and written with the invariant culture, so "1.5"
    /// always uses a dot whatever the user's locale.
    /// </summary>
    [Smobj("em56v", "RealLiteral")]
    class RealLiteral : LiteralValue, IRealLiteral
    {
        /// <summary>
        /// Получить или установить значение.
        /// </summary>
        /// <value>
        /// Значение.
        /// </value>
        [Smprop("emG1L", "Value")]
        [Smcommand("emjc1", "SetRealLiteralValue", "eH9Im", IsGenerated = false)]
        public new Double Value
        {
            // The cast unboxes the base value and throws if it does not hold a Double.
            get => (Double)base.Value;
            set => base.Value = value;
        }

        /// <summary>
        /// Создает экземпляр класса <see cref="RealLiteral"/>, инициализирует его значением по
        /// умолчанию.
        /// </summary>
        public RealLiteral(IModel model)
            : base(model, ClassifierType.Double)
        {
        }

        /// <summary>
        /// Вернуть строковое представление объекта.
        /// </summary>
        /// <returns>
        /// Cтроковое представление объекта.
        /// </returns>
        public override String ToString() =>
            this.Value.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Установить значение из строкового представления.
        /// </summary>
        /// <param name="value">Строковое представление значения.</param>
        public override void FromString(String value) =>
            this.Value = Double.Parse(value, CultureInfo.InvariantCulture);
    }
}
