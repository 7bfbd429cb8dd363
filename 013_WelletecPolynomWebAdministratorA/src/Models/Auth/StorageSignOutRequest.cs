using Welletec.Polynom.Web.Api.RequestValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Запрос на выход из хранилища
    /// </summary>
    public class StorageSignOutRequest : BaseValidationModel
    {
        /// <summary>
        /// Идентификатор сессии
        /// </summary>
        public string? Id { get; set; }
    }
}
