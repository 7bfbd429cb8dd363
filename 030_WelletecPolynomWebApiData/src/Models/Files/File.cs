/*
 * File metadata attached to an owning object, holding its Id, dates, size, extension and the
 * obsolete write flag.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Files;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.Files;

public class File : NamedObject, IFile
{
    #region IPropertyValueOwner

    /// <summary>
    /// Nullable; null means no owner is recorded.
    /// </summary>
    public IIdentifiableObject? FilesOwner { get; set; }

    #endregion

    #region IFile

    /// <summary>
    /// A string that starts empty.
    /// </summary>
    public string Id { get; set; } = string.Empty;

    public DateTime CreationDate { get; set; }

    public DateTime ModificationDate { get; set; }
    
    /// <summary>
    /// An int, so a size above int.MaxValue bytes cannot be stored here.
    /// </summary>
    public int Size { get; set; }

    /// <summary>
    /// Starts null despite its non-nullable type and must be assigned before it is read.
    /// </summary>
    public string Extension { get; set; } = null!;

    /// <summary>
    /// Obsolete; the attribute names AccessRight as the replacement.
    /// </summary>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }

    #endregion
}
