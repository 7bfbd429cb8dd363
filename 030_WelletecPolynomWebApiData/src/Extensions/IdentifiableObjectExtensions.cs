using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Extensions;
/// <summary>
/// Класс расширения для сущностей IIdentifiableObject
/// </summary>
public static class IdentifiableObjectExtensions
{
    /// <summary>
    /// Определение является ли other объектом по умолчанию
    /// </summary>
    /// <param name="other">Проверяемый объект</param>
    public static bool IsDefault(this IIdentifiableObject? other)
    {
        // Null and an object with ObjectId 0 both count as default; TypeId is not examined.
        return other is null || other.ObjectId == 0 || other.ObjectId == 0; 
    }
}
