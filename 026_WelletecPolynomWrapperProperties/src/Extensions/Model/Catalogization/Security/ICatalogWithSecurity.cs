using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Настраиваемый справочник.
    /// </summary>
    public interface ICatalogWithSecurity : IStructureItemWithSecurity, IAbleToHaveId
    {
        /// <summary>
        /// Свойства.
        /// </summary>
        ICatalogWithSecurityData Data { get; }

        /// <summary>
        /// Элемент системы защиты.
        /// </summary>
        ICatalogSecurityStorable SecurityStorable { get; set; }

        /// <summary>
        /// Имя члена.
        /// </summary>
        string RootNodesMemberName { get; }

        /// <summary>
        /// Полный доступ.
        /// </summary>
        ICatalogSecurity Security { get; }
    }
}
