using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Структурный элемент с объектом прав
	/// </summary>
	public interface IStructureItemWithSecurity : IAbleToHaveId, INotifyPropertyChanged
	{
		/// <summary>
		/// Структурированный объект прав
		/// </summary>
		IStructureSecurity Security { get; }
	}
}
