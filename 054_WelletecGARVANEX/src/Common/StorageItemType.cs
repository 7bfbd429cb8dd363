/*
 * Lists the kinds of stored items; each value carries a Russian display label through the
 * DescriptionAttribute from System.ComponentModel.
 */
using System.ComponentModel;

namespace Welletec.GARVANEX.Common
{
	public enum StorageItemType
	{
		[Description("Дистрибутив")]
		MSI = 0,
		[Description("Обновление")]
		MSP = 1,
		[Description("Скрипт PowerShell")]
		PS1 = 2,
		[Description("Скрипт VB")]
		VBS = 3,
		[Description("Скрипт Bash")]
		SH = 4,
		[Description("Выполняемый файл")]
		EXE = 5,
		[Description("Сценарий установки")]
		SCN = 6,
		[Description("Трансформ установки")]
		MST = 7,
		[Description("Файл реестра Windows")]
		REG = 8,
		/// <summary>
		/// Explicit values run from 0 to 9 without gaps, and EMPTY is last.
		/// </summary>
		[Description("Пустой элемент")]
		EMPTY = 9
	}
}
