using System;
using System.Diagnostics.CodeAnalysis;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    /// <summary>
    /// Выделенное для различных целй подразделение.
    /// </summary>
    public interface IDepartment : ISecurityElement, IDepartmentOwner, IAbleToHaveChangeableName, IAbleToHaveName, IAbleToHaveId
    {
        /// <summary>
        /// Объект свойств для сохранения и восстановления данных об объекте о возможных для разработки подразделениях.
        /// </summary>
        IDepartmentData Data { get; }

        /// <summary>
        /// Телефон подразделения.
        /// </summary>
        string Phone { get; set; }

        /// <summary>
        /// WEB-ссылка подразделения.
        /// </summary>
        string Web { get; set; }

        /// <summary>
        /// Текущее вышестоящее подразделение. BAPT-3777. Если нет подразделения - значит это топ.
        /// </summary>
        IDepartment SuperDepartment { get; }

        /// <summary>
        /// Существующие на текущий момент (или затребованные, но при этом активные по каким-то причинам) нижестоящие подразделения.
        /// </summary>
        IModelCollection<IDepartment> SubDepartments { get; }

        /// <summary>
        /// Должности.
        /// </summary>
        IModelCollection<IPosition> Positions { get; }

        /// <summary>
        /// Переместить подразделение под другое. Если такое перемещение недопустимо или, некоторым образом сломает иерархию - бросает исключение.
        /// BAPT-3777 CanMoveTo и MoveTo.
        /// </summary>
		void MoveTo(IDepartment department);

        /// <summary>
        /// Допустимо ли переместить (см. IDepartmen.MoveTo()) подразделение под другое подразделение.
        /// </summary>
		bool CanMoveTo(IDepartment department);

		/// <summary>
		/// Создает новое подразделение под текущим. Идентификатор создаваемого объекта совпадает с идентификатором, который был создан Oracle в таблице наследников <see cref="ISecurityElementData"/>.
		/// </summary>
		IDepartment CreateSubDepartment(Guid id, string name);

		/// <summary>
		/// Создает новое подразделение под текущим и присваивает сгенерированный ORACLE идентификатор.
		/// </summary>
		IDepartment CreateSubDepartment(string name);

		/// <summary>
		/// CA1716 is suppressed because Delete matches a keyword in another .NET language. Renaming
		/// the method would break every caller.
		/// </summary>
		[SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", Justification = "Jordan: Отменить исключение")]
		void Delete();
	}
}
