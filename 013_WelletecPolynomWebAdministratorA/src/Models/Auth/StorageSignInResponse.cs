namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Модель представления для авторизации в хранилище
    /// </summary>
    public class StorageSignInResponse
    {
        /// <summary>
        /// Конструктор модели представления для авторизации в хранилище
        /// </summary>
        /// <param name="sessionId">Идентификатор сессии</param>
        public StorageSignInResponse(string sessionId)
        {
            // The session id is stored as given, with no null or empty check, so callers must pass
            // the id issued for the storage sign-in.
            SessionId = sessionId;
        }

        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string SessionId { get; set; }
    }
}
