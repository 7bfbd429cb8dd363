using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Структурированный объект прав отдельной концепции в составе структурированного объекта прав
	/// </summary>
	public interface IStructureConceptSecurity
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Перечень прав с учетом наследования
		/// </summary>
		IApiReadOnlyCollection<IStructureConceptRight> Rights { get; }

		/// <summary>
		/// Концепция в составе структурированного объекта прав
		/// </summary>
		IConcept Concept { get; }

		/// <summary>
		/// Структурированный объект прав
		/// </summary>
		IStructureSecurity StructureSecurity { get; }
	}
}
