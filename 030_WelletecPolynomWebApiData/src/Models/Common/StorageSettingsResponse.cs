/*
 * Response carrying one storage setting, whether duplicate names are allowed.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

namespace Welletec.Polynom.Web.Api.Data.Models.Common;

public class StorageSettingsResponse : IStorageSettingsResponse
{
   /// <summary>
   /// Uses the CanDo enum rather than a bool.
   /// </summary>
   public CanDo AllowDuplicateNames { get; set; }
}
