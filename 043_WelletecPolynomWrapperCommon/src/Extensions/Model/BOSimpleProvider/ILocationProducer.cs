using System.Collections.Generic;

namespace  Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider
{
    /// <summary>
    /// Класс, позволяющий получить описание объекта по его ссылке (<see cref="Location"/>), или его ссылку по его экземпляру (в функционале рассматриваются объекты, реализующие интерфейс <see cref="ILocateableApiObject"/>)
    /// </summary>
    public interface ILocationProducer
    {
        /// <summary>
        /// Поставщик описания продуктов (<see cref="ILocateableApiObject"/>) по их ссылкам (<see cref="Location"/>)
        /// </summary>
        ObjectInfoResolver ObjectInfoResolver { get; }
        /// <summary>
        /// Возвращает положение (ссылку) объекта
        /// </summary>
        /// <param name="locationableObjectHolder"></param>
        /// <returns></returns>
        Location GetLocation(object locationableObjectHolder);
        /// <summary>
        /// Возвращает возможные ссылки объекта
        /// </summary>
        /// <param name="locateableApiObject"></param>
        /// <returns></returns>
        IEnumerable<Location> GetPossibleLocations(ILocateableApiObject locateableApiObject);
        /// <summary>
        /// Returns the text shown to the user for a holder, as opposed to its location.
        /// </summary>
        string GetDisplayValue(ILocationableObjectHolder holder);    
        /// <summary>
        /// Resolves a location back into the holder of the object it points to.
        /// </summary>
        ILocationableObjectHolder GetLocationableObjectHolder(Location location);
        /// <summary>
        /// Returns the holders related to the given holder.
        /// </summary>
        IEnumerable<ILocationableObjectHolder> GetHolders(ILocationableObjectHolder holder);
        /// <summary>
        /// Builds a path string for the location, with parts joined by the given delimiter.
        /// </summary>
        string GetPath(Location location, string delimiter);

    }
}
