using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Право доступа
	/// </summary>
	public interface IStructureRight
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Субъект доступа
		/// </summary>
		ISecurityAccessSubject Subject { get; }

		/// <summary>
		/// Разрешение на чтение
		/// </summary>
		bool Read { get; set; }

		/// <summary>
		/// Разрешение на чтение и запись
		/// </summary>
		bool ReadWrite { get; set; }

		/// <summary>
		/// Разрешение на создание и удаление
		/// </summary>
		bool CreatingDeleting { get; set; }

		/// <summary>
		/// Можно ли менять значение свойства «Чтение»
		/// </summary>
		bool CanChangeRead { get; }

		/// <summary>
		/// Можно ли менять значение свойства «Чтение и запись»
		/// </summary>
		bool CanChangeReadWrite { get; }

		/// <summary>
		/// Можно ли менять значение свойства «Создание и удаление»
		/// </summary>
		bool CanChangeCreatingDeleting { get; }

		/// <summary>
		/// Переопределяет ли право доступа значение по умолчанию (для роли <см ref=RoleSecurityAccessSubject.ReferenceAdministrator/>)
		/// </summary>
		bool IsOverriddenByReferenceAdministratorRight { get; }
	}
}
