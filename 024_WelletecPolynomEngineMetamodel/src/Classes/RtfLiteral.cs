using Welletec.Polynom.Engine.Metamodel.Enums;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Classes
{
    /// <summary>
    /// Значение в формате RTF.
    /// </summary>
    [Smobj("emSa2", "RtfLiteral")]
    class RtfLiteral : LiteralValue, IRtfLiteral
    {
        /// <summary>
        /// Получить или установить значение.
        /// </summary>
        /// <value>
        /// Значение.
        /// </value>
        [Smprop("em7nD", "Value")]
        [Smcommand("emyg1", "SetRtfLiteralValue", "eH9Uz", IsGenerated = false)]
        public new String Value
        {
            // The cast throws if the base value is not a String.
            get => (String)base.Value;
            set => base.Value = value;
        }

        public RtfLiteral(IModel model)
            : base(model, ClassifierType.Rtf)
        {
        }

        /// <summary>
        /// Вернуть строковое представление объекта.
        /// </summary>
        /// <returns>
        /// Cтроковое представление объекта.
        /// </returns>
        public override String ToString() => this.Value;

        /// <summary>
        /// Установить значение из строкового представления.
        /// </summary>
        /// <param name="value">Строковое представление значения.</param>
        public override void FromString(String value) =>
            this.Value = value;
    }
}
