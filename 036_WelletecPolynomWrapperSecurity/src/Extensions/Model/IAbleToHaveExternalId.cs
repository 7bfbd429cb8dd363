using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	/// <summary>
	/// Интерфейс, предоставляющий объект данных о возможности иметь идентификатор, присвоенный за пределами безопасности.
	/// </summary>
	public interface IAbleToHaveExternalId : IModelObject
	{
		/// <summary>
		/// Внешний идентификатор.
		/// </summary>
		Guid ExternalId { get; set; }
		
		/// <summary>
		/// Объект свойств для сохранения и восстановления данных об объекте о возможности иметь идентификатор, присвоенный за пределами безопасности
		/// </summary>
		IAbleToHaveExternalIdData Data { get; }
	}
}
