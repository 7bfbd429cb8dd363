using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Security
{
    /// <summary>
    /// Запрос на обновление разрешения
    /// </summary>
    public class UpdatePermissionRequest : UpdateRequest, IUpdatePermissionRequest
    {
        /// <inheritdoc />
        public Optional<string> Name { get; set; }

        /// <inheritdoc />
        public Optional<string> Description { get; set; }

        /// <inheritdoc />
        public Optional<string> Code { get; set; }

        /// <inheritdoc />
        public Optional<List<IPermissionItem>> PermissionItems { get; set; }
    }
}
