namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Команда жизненного цикла бизнес-процесса
    /// </summary>
    public interface IBusinessProcessCommand : IAbleToHaveName
    {
        /// <summary>
        /// Код иконки
        /// </summary>
        int IconCode { get; }

        /// <summary>
        /// Состояние, указывающее на то, что требуется ввод пользовательского комментария
        /// </summary>
        bool IsUserCommentNeeded { get; }

        /// <summary>
        /// Выполнить команду
        /// </summary>
        /// <param name="comment">Пользовательский комментарий</param>
        void Execute(string comment);
    }
}
