using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Storage
{
    /// <summary>
    /// Модель запроса для пересоздания объекта "Бланк"
    /// </summary>
    public class RecreateBlankRequest
    {
        /// <summary>
        /// Идентификатор хранилища
        /// </summary>
        public string? Id { get; set; }
    }
}
