namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Реализация содержимого
    /// </summary>
    public interface IContractRealization : IApiObject
    {
        /// <summary>
        /// Флаг отображения реализации совместимого элемента со своими собственными значениями
        /// </summary>
        /// <remarks>
        /// Флаг не следует использовать для переопределения содержимого реализации.\n 
        /// Он определяет, какие свойства отображаются и какие значения отображаются для них.\n 
        /// Флаг предназначен для использования средствами представления.
        /// </remarks>
        bool OwnPropertyValues { get; set; }

        /// <summary>
        /// Флаг, указывающий, доступно ли изменение <see cref="OwnPropertyValues"/>
        /// </summary>
        bool OwnPropertyValuesEnabled { get; }
    }
}
