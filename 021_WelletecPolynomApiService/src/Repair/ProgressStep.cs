namespace Welletec.Polynom.Api.Service.Repair
{
	/// <summary>
	/// Этап выполнения сканирования целостности
	/// </summary>
	public enum ProgressStep
	{
		/// <summary>
		/// Начало выполнения
		/// </summary>
		Begin,
		/// <summary>
		/// Выполняется
		/// </summary>
		InProcess,
		/// <summary>
		/// Найдена ошибка целостности
		/// </summary>
		Error,
		/// <summary>
		/// Проверка завершена
		/// </summary>
		Complete,
		/// <summary>
		/// Ошибка устранена
		/// </summary>
		Fix,
		/// <summary>
		/// Прервано исключением
		/// </summary>
		Exception
	}
}
