using System;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
	/// <summary>
	/// Вид изменения объекта метамодели
	/// </summary>
	[Serializable]
	public enum RightChangeType
	{
		/// <summary>
		/// Объект создан
		/// </summary>
		Create,
		/// <summary>
		/// Объект изменен
		/// </summary>
		Update,
		/// <summary>
		/// Объект удален
		/// </summary>
		Delete,
	}
}
