namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Столбец табличного свойства определения
	/// </summary>
	public interface ITablePropertyDefinitionColumn
		: IContractPropertySource
	{
		/// <summary>
		/// Нужно ли вести поиск по уникальным значениям ячеек столбца
		/// </summary>
		bool IsUniqueInTable { get; set; }

		/// <summary>
		/// Табличное свойство определения
		/// </summary>
		ITablePropertyDefinition TablePropertyDefinition { get; }

		/// <summary>
		/// Включить поиск по уникальным значениям ячеек столбца
		/// </summary>
		/// <returns>Асинхронная операция</returns>
		IAsyncOperation SetIsUniqueInTableAsync();

		/// <summary>
		/// Отключить поиск по уникальным значениям ячеек столбца
		/// </summary>
		/// <returns>Асинхронная операция</returns>
		IAsyncOperation ResetIsUniqueInTableAsync();
	}
}
