using System;
using System.Collections.Generic;
using System.Text;

namespace Welletec.Plm.Common;

/// <summary>
///   Интерфейс работы с содержимым INI-файлов
/// </summary>
public interface IIniFile
{
	/// <summary>Путь к файлу</summary>
	string FileName { get; }
	/// <summary>Кодировка файла</summary>
	Encoding FileEncoding { get; set; }
	/// <summary>Получить содержимое секции</summary>
	/// <param name="sectionName">Имя секции</param>
	/// <returns>Содержимое секции. Если секция не существует - <c>null</c></returns>
	Dictionary<string, string>? GetSection(string sectionName);
	/// <summary>[Obsolete] Perform GetSection(sectionName);</summary>
	/// <param name="sectionName">Имя секции</param>
	/// <returns>Содержимое секции. Если секция не существует - <c>null</c></returns>
	[Obsolete]
	Dictionary<string, string>? LoadSection(string sectionName);
	/// <summary>Загрузить настройки из файла. Если согласованный section/key отсутствует или не является строковым, то вернуть defaultValue</summary>
	/// <param name="sectionName">Экомя секции</param>
	/// <param name="key">Имя параметра в указанной секции</param>
	/// <param name="defaultValue">Значение возвращаемое по умолчанию</param>
	string GetValue(string sectionName, string key, string defaultValue = "");
	/// <summary>Загрузить логическое значение из настроек файла. Если согласованный section/key отсутствует или не является логическим, то вернуть defaultValue</summary>
	/// <param name="sectionName">Экомя секции</param>
	/// <param name="key">Имя параметра в указанной секции</param>
	/// <param name="defaultValue">Значение возвращаемое по умолчанию</param>
	bool GetValue(string sectionName, string key, bool defaultValue);
	/// <summary>Загрузить целочисельное значение из настроек файла. Если согласованный section/key отсутствует или не является целочисельным, то вернуть defaultValue</summary>
	/// <param name="sectionName">Экомя секции</param>
	/// <param name="key">Имя параметра в указанной секции</param>
	/// <param name="defaultValue">Значение возвращаемое по умолчанию</param>
	int GetValue(string sectionName, string key, int defaultValue);

	/// <summary>Загрузить настройки из файла. Если согласованный section/key отсутствует или не является вещественным числом, то вернуть defaultValue</summary>
	/// <param name="sectionName">Экомя секции</param>
	/// <param name="key">Имя параметра в указанной секции</param>
	/// <param name="defaultValue">Значение возвращаемое по умолчанию</param>
	double GetValue(string sectionName, string key, double defaultValue);

	/// <summary>Записать в файл ini указанные параметры. Если sectionName или key не указаны, то один или оба параметра опускаются в файле.</summary>
	/// <param name="sectionName">Экомя секции</param>
	/// <param name="key">Имя параметра в указанной секции</param>
	/// <param name="value">Записываемое значение</param>
	void SetValue(string sectionName, string key, string value);
	/// <summary>
	/// Each typed SetValue pairs with the GetValue overload of the same type. The argument's static
	/// type picks the overload, and the reader must ask for that same type, since GetValue returns
	/// defaultValue when the entry is not of the requested kind.
	/// </summary>
	void SetValue(string sectionName, string key, bool value);
	/// <summary>
	/// short and byte convert implicitly and land here. uint and long have no implicit conversion
	/// to int, so they resolve to the double overload instead.
	/// </summary>
	void SetValue(string sectionName, string key, int value);
	/// <summary>
	/// A float argument widens to double here, so it is read back through GetValue with a double
	/// default.
	/// </summary>
	void SetValue(string sectionName, string key, double value);
};
