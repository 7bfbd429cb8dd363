/*
 * Data contract for a repository service notification. It carries the notification kind,
 * sub-repository ID, force flag, description, repository key and product item. The Required
 * attributes supply the error messages reported when model validation checks Notify and SubRepoID.
 */
using Welletec.GARVANEX.Common;
using System.ComponentModel.DataAnnotations;

namespace Welletec.GARVANEX.RepoUtility.Models.Communication
{
    public class WebRepoServiceNotify
    {
        [Required(ErrorMessage = "Значение 'Notify' обязательно.")]
        public WIN_REPO_SERVICE_NOTIFY Notify { get; set; }

        [Required(ErrorMessage = "Значение 'SubRepoID' обязательно.")]
        public int SubRepoID { get; set; }

        /// <summary>
        /// Обновить hash
        /// </summary>
        public bool Force { get; set; } = false;

        /// <summary>
        /// Описание
        /// </summary>
        public string Description { get; set; } = "";

        /// <summary>
        /// Ключ репозитория
        /// </summary>
        public string WebRepoKey { get; set; } = string.Empty;

        /// <summary>
        /// Информация о продукте
        /// </summary>
        public StorageItem StorageItem { get; set; }

    }
}
