using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions
{
    /// <summary>
    /// Предоставляет методы расширения для API Полинома.
    /// </summary>
    public static class PolynomApiExtensions
    {
        /// <summary>
        /// Создает идентификатор объекта API по его типу.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <param name="typeId">Тип объекта.</param>
        /// <returns>Идентификатор объекта API.</returns>
        public static ApiObjectIdentifier CreateIdentifier(this int objectId, IdentifiableObjectType typeId)
        {
            // The enum is passed as its underlying integer, so identifiers built from the enum and
            // from the raw integer overload match for the same kind.
            return ApiObjectIdentifier.Create(objectId, (int)typeId);
        }
        
        /// <summary>
        /// Создает идентификатор объекта API по его типу.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <param name="typeId">Тип объекта.</param>
        /// <returns>Идентификатор объекта API.</returns>
        public static ApiObjectIdentifier CreateIdentifier(this int objectId, int typeId)
        {
            // The integer is forwarded unchecked, so a value with no matching kind still produces
            // an identifier.
            return ApiObjectIdentifier.Create(objectId, typeId);
        }

        /// <summary>
        /// Создает идентификатор объекта API по его типу.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <param name="typeId">Тип объекта.</param>
        /// <returns>Идентификатор объекта API.</returns>
        public static ApiObjectIdentifier CreateIdentifier(this int objectId, ObjectType typeId)
        {
            // This overload takes the API's own object type rather than the catalogue's kind enum
            // and hands it to the factory unchanged.
            return ApiObjectIdentifier.Create(objectId, typeId);
        }
    }
}
