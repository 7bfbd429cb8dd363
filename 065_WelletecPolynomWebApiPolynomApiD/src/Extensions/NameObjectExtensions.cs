using System.Reflection;
using Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions
{
    /// <summary>
    /// Представляет метод расширения для объектов, который позволяет получить имя объекта.
    ///  </summary>
    public static class NameObjectExtensions
    {
        private static readonly string PropertyName = "Name";

        /// <summary>
        /// Reflection fallback for API objects without the name interface: looks up a public
        /// instance property named "Name" on the runtime type.
        /// </summary>
        private static string GetNameOverType(this IApiObject obj)
        {
            PropertyInfo? type = obj.GetType().GetProperty(PropertyName);
            // A missing property or a null value both give an empty string, so callers never
            // receive null from here.
            return type != null ? type.GetValue(obj)?.ToString() ?? string.Empty : string.Empty;
        }
        
        /// <summary>
        /// Возвращает имя объекта <paramref name="obj"/>.
        /// </summary>
        /// <param name="obj">Объект, у которого нужно получить имя.</param>
        public static string GetName(this IApiObject obj)
        {
            // Objects exposing the name interface are read directly, avoiding reflection; whatever
            // that property returns is passed through as is.
            if (obj is IAbleToHaveName haveName)
            {
                return haveName.Name;
            }

            return obj.GetNameOverType();
        }
    }
}
