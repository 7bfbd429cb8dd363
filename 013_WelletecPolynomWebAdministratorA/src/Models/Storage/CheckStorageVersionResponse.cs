using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Storage
{
    /// <summary>
    /// Ответ на запрос сверки версии модели хранилища и сборки
    /// </summary>
    public class CheckStorageVersionResponse
    {
        /// <summary>
        /// Версии совпадают
        /// </summary>
        public bool AreEqual { get; set; }

        /// <summary>
        /// Версия модели хранилища
        /// </summary>
        public Version StorageVersion { get; set; } = default!;

        /// <summary>
        /// Версия сборки
        /// </summary>
        public Version BuildVersion { get; set; } = default!;
    }
}
