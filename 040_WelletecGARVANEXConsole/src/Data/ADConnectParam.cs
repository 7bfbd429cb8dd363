using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Console.Data
{
	/// <summary>
	/// Параметры подключения к AD
	/// </summary>
	public class ADConnectParam
	{
		/// <summary>
		/// Порт подключения к AD
		/// </summary>
		public int? Port { get; set; }
		/// <summary>
		/// Имя прдключения
		/// </summary>
		public string? DomainName { get; set; }
		/// <summary>
		/// Адрес сервера подключения
		/// </summary>
		public string? DomainAddress { get; set; }
		/// <summary>
		/// Логин подключения к AD
		/// </summary>
		public string? DomainLogin { get; set; }

		[JsonConstructor]
		public ADConnectParam() { }

		/// <summary>
		/// Создаёт экземпляр ConsoleParam
		/// </summary>
		public ConsoleParam CreateConsoleParam()
		{
			// Stored as "ADConnect", not selectable, no default, personal and hidden. The setter
			// below replaces the default value with this object.
			var value = new ConsoleParam("ADConnect", typeof(ADConnectParam), "Настройки подключения к AD", false, null, true, true)
			{
				ValueObject = this
			};
			// Setting ValueObject only refreshes Value, so ValueJson is filled here before
			// returning.
			value.ValueToJson();
			return value;
		}
	}
}
