namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
	/// <summary>
	/// Действие с элементом во множественном свойстве.
	/// </summary>

	public enum ManyEndAction
	{
		/// <summary>
		/// Добавление объекта.
		/// </summary>
		Add = 0,
		/// <summary>
		/// Удаление объекта.
		/// </summary>
		Remove = 1,
		/// <summary>
		/// Перемещение объекта.
		/// </summary>
		Move = 2,
	}
}
