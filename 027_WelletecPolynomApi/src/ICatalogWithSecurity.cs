using Welletec.Polynom.Api.Events;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Описывает каталог, который содержит данные о разграничении доступа к объектам
    /// </summary>
    public interface ICatalogWithSecurity : IStructureItemWithSecurity
    {
        /// <summary>
        /// Средства разграничения доступа к объектам данного каталога
        /// </summary>
        ICatalogSecurity Security { get; }
    }
}
