namespace Welletec.Polynom.Api.Objects
{
	/// <summary>
	/// Тип области действия.
	/// </summary>
	public enum ScopeType
	{
		/// <summary>
		/// Объединение.
		/// </summary>
		Union = 2,

		/// <summary>
		/// Пересечение.
		/// </summary>
		Intersect = 0,

		/// <summary>
		/// Исключение.
		/// </summary>
		Except = 1,

        /// <summary>
        /// Область с привязкой к объекту.
        /// </summary>
        LinkedWith = 3
	}
}
