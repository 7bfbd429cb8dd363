namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    /// <summary>
    /// Outcome of a permission check: Yes allows, No always refuses, AskUser waits for the user.
    /// </summary>
    public enum CanDo
    {
        Yes,
        /// <summary>
        /// Нельзя всегда - Ошибка
        /// </summary>
        No,
        /// <summary>
        /// Нельзя пока не спросим пользователя
        /// </summary>
        AskUser,
    }
}
