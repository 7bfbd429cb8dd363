using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Структурированный объект прав
	/// </summary>
	public interface IStructureSecurity
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Структурный элемент с объектом прав
		/// </summary>
		IStructureItemWithSecurity StructureItem { get; }

		/// <summary>
		/// Перечень прав с учетом наследования
		/// </summary>
		IApiReadOnlyCollection<IStructureRight> Rights { get; }

		/// <summary>
		/// Перечень структурированных объектов прав для дочерних концепций
		/// </summary>
		IApiReadOnlyCollection<IStructureConceptSecurity> SecurityConcepts { get; }

		/// <summary>
		/// Может ли текущий пользователь редактировать настройки безопасности
		/// </summary>
		bool CurrentUserCanEditSecuritySettings { get; }

		/// <summary>
		/// Может ли текущий пользователь создавать и удалять дочерние элементы
		/// </summary>
		bool CurrentUserCanCreateAndDeleteChildItems { get; }

		/// <summary>
		/// Добавить структурированный объект прав для заданной концепции
		/// </summary>
		/// <param name="concept">Концепция</param>
		/// <returns>Структурированный объект прав для заданной концепции</returns>
		IStructureConceptSecurity AddSecurityFor(IConcept concept);

		/// <summary>
		/// Удалить структурированный объект прав заданной концепции
		/// </summary>
		/// <param name="concept">Концепция</param>
		void RemoveSecurityFor(IConcept concept);
	}
}
