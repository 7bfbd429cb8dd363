using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    /// <summary>
    /// Должность.
    /// </summary>
    public interface IPosition : ISecurityElement, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveId
    {
        /// <summary>
        /// Объект данных об объекте о возможных должностях.
        /// </summary>
		IPositionData Data { get; }

		/// <summary>
        /// Подразделение, которому принадлежит должность.
		/// </summary>
        IDepartment Department { get; }

        /// <summary>
        /// Сотрудники, которые занимают данную должность.
        /// </summary>
        IModelCollection<IUser> Users { get; }

		/// <summary>
		/// Роли, связанные с данной должностью.
		/// </summary>
		IModelCollection<IRole> Roles { get; }

        /// <summary>
        /// Параметрический метод добавления объекта в коллекцию зависимостей.
        /// </summary>
        void AddRole(IRole role);

		/// <summary>
		/// Удаляет объект из коллекции зависимостей.
		/// </summary>
		bool RemoveRole(IRole role);

        /// <summary>
        /// Добавляет пользователя в должность.
        /// </summary>
		void AddUser(IUser user);

		/// <summary>
		/// Удаляет пользователя из должности.
		/// </summary>
		bool RemoveUser(IUser user);

		/// <summary>
		/// Проверяет, можно ли переместить эту должность в другое подразделение.
		/// </summary>
		bool CanMoveTo(IDepartment targetDepartment);

        /// <summary>
        /// Перемещает должность в другое подразделение.
		/// </summary>
        void MoveTo(IDepartment department);

		/// <summary>
		/// Разрушает объект.
		/// </summary>
		[SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", Justification = "Jordan: Отменить исключение")]
		void Delete();
	}
}
