using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Система защиты для представления улемента справочника.
    /// </summary>
    public interface ICatalogSecurityStorable : IStructureSecurityStorable, IInNeedToCompleteCreate
    {
        /// <summary>
        /// Свойства.
        /// </summary>
        ICatalogSecurityStorableData Data { get; }
        /// <summary>
        /// Настраиваемый элемент системы защиты.
        /// </summary>
        ICatalogWithSecurity CatalogWithSecurity { get; set; }
    }
}
