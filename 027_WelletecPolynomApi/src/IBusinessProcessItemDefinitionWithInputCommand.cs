namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Элемент определения бизнес-процесса с входной командой жизненного цикла
    /// </summary>
    public interface IBusinessProcessItemDefinitionWithInputCommand : IApiObject
    {
        /// <summary>
        /// Выполняемая команда жизненного цикла
        /// </summary>
        TicketStatus InputStatusValue { get; }

        /// <summary>
        /// Название входной команды
        /// </summary>
        string InputCommandName { get; }

        /// <summary>
        /// Код иконки входной команды
        /// </summary>
        int InputCommandIconCode { get; }

        /// <summary>
        /// Первый макрос события
        /// </summary>
        string InputEventHeaderFoundation { get; }

        /// <summary>
        /// Второй макрос события
        /// </summary>
        string InputNotificationHeader { get; }
    }
}
