using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Storage
{
    /// <summary>
    /// Модель запроса для перестроения всех индексов
    /// </summary>
    public class RebuildAllIndexesRequest
    {
        /// <summary>
        /// Идентификатор хранилища
        /// </summary>
        public string? Id { get; set; }
    }
}
