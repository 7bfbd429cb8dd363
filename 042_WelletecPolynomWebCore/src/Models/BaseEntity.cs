using System.ComponentModel.DataAnnotations;

namespace Welletec.Polynom.Web.Core.Models;

/// <summary>
/// Base for stored records keyed by a 64-bit number; the key stays settable.
/// </summary>
public abstract class BaseEntity : IBaseEntity<long>
{
    public long Id { get; set; }

    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="BaseEntity"/>.
    /// </summary>
    protected BaseEntity()
    {
    }
}
