using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage
{
    /// <summary>
    /// Carries a storage id and a new name, both defaulting to empty strings, without the
    /// `WebApiRequest` base.
    /// </summary>
    public class RenameStorageRequest : IRenameStorageRequest
    {
        public string StorageId { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;
    }
}
