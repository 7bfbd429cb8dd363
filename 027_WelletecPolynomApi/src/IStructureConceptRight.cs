using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Право доступа отдельной концепции в составе структурированного объекта прав
	/// </summary>
	public interface IStructureConceptRight
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Разрешение на чтение
		/// </summary>
		bool Read { get; set; }

		/// <summary>
		/// Разрешение на чтение и запись
		/// </summary>
		bool ReadWrite { get; set; }

		/// <summary>
		/// Можно ли менять значение свойства «Чтение»
		/// </summary>
		bool CanChangeRead { get; }

		/// <summary>
		/// Можно ли менять значение свойства «Чтение и запись»
		/// </summary>
		bool CanChangeReadWrite { get; }

		/// <summary>
		/// Переопределяет ли субъект доступа (роль или пользователь) право доступа для данного субъекта наследника
		/// </summary>
		bool IsOverridden { get; set; }

		/// <summary>
		/// Субъект доступа
		/// </summary>
		ISecurityAccessSubject Subject { get; }

		/// <summary>
		/// Переопределяет ли право доступа значение по умолчанию (для роли <см ref=RoleSecurityAccessSubject.ReferenceAdministrator/>)
		/// </summary>
		bool IsOverriddenByReferenceAdministratorRight { get; }
	}
}
