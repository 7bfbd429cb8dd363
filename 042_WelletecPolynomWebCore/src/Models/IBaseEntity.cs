/*
 * Defines an entity contract exposing a settable identifier whose key type supports equality
 * comparison.
 */
using System.ComponentModel.DataAnnotations;

namespace Welletec.Polynom.Web.Core.Models;

/// <summary>
/// The IEquatable constraint admits key types like long, which BaseEntity uses.
/// </summary>
public interface IBaseEntity<TKey> where TKey : IEquatable<TKey>
{
    TKey Id { get; set; }
}
