using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Отдел
    /// </summary>
    public interface IDepartment : ISecurityElement, IAbleToHaveDescription, IDepartmentOwner, IAbleToHaveId
    {
        // Read by the application server on its in-process objects (the wrapper member of the same name).
        string Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        /// <summary>
        /// Номер телефона
        /// </summary>
        string Phone { get; set; }

        /// <summary>
        /// Веб-сайт
        /// </summary>
        string Web { get; set; }

        /// <summary>
        /// Отдел высшего порядка
        /// </summary>
        IDepartment SuperDepartment { get; }

        /// <summary>
        /// Должности
        /// </summary>
        IApiReadOnlyCollection<IPosition> Positions { get; }

        /// <summary>
        /// Отделы низшего порядка
        /// </summary>
        IApiReadOnlyCollection<IDepartment> SubDepartments { get; }

        /// <summary>
        /// Создать отдел
        /// </summary>
        /// <param name="name">Имя отдела</param>
        /// <param name="code">Код отдела</param>
        /// <param name="description">Описание отдела</param>
        /// <param name="phone">Номер телефона</param>
        /// <param name="web">Веб-сайт</param>
        /// <param name="id">Идентификатор отдела</param>
        /// <returns>Создаваемый отдел.</returns>
        IDepartment CreateSubDepartment(string name, string code = null, string description = null, string phone = null, string web = null, Guid? id = null);

        /// <summary>
        /// Проверить возможность перемещения отдела в указанное место
        /// </summary>
        /// <param name="destinationDepartmentOwner">Подразделение-«назначение» для перемещения</param>
        /// <returns><see langword="True"/>, если отдел можно переместить в указанное место</returns>
        bool CanMoveTo(IDepartmentOwner destinationDepartmentOwner);

        /// <summary>
        /// Переместить отдел в другое место
        /// </summary>
        /// <param name="destinationDepartmentOwner">Подразделение-«назначение» для перемещения</param>
        void MoveTo(IDepartmentOwner destinationDepartmentOwner);

        /// <summary>
        /// Создать должность
        /// </summary>
        /// <param name="name">Имя должности</param>
        /// <param name="id">Идентификатор должности</param>
        /// <returns>Создаваемая должность.</returns>
        IPosition CreatePosition(string name, Guid? id = null);
    }
}
