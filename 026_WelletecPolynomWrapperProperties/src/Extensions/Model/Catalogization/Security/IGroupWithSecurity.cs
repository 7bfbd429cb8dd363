using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Группа в каталоге мулитисвойств, доступная для настройки
    /// </summary>
    public interface IGroupWithSecurity : IStructureItemWithSecurity, IAbleToHaveId
    {
        /// <summary>
        /// Данные
        /// </summary>
        IGroupWithSecurityData Data { get; }

        /// <summary>
        /// Система защиты, используемая для хранения в БД
        /// </summary>
        IGroupSecurityStorable SecurityStorable { get; set; }

        /// <summary>
        /// Имя коллекции связанной с каталогизацией
        /// </summary>
        string MulticatalogedElementMemberName { get; }

        /// <summary>
        /// Роль настраиваемого справочника
        /// </summary>
        ICatalogWithSecurity CatalogWithSecurity { get; }

        /// <summary>
        /// Дочерние элементы 
        /// </summary>
        IEnumerable<ISecuritableElement> ChildSecuritableElements { get; }

        /// <summary>
        /// Полный доступ
        /// </summary>
        IGroupSecurity Security { get; }
    }
}
