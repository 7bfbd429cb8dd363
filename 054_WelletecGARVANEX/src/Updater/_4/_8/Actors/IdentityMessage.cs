using System.Text.Encodings.Web;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Text.Unicode;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	/// <summary>
	/// Класс для сериализации
	/// </summary>
	public class IdentityMessage
	{
		/// <summary>
		/// Идентификатор
		/// </summary>
		public int Id { get; set; }
		/// <summary>
		/// Сообщение
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Пустой конструктор
		/// </summary>
		[JsonConstructor]
		public IdentityMessage()
		{

		}

		/// <summary>
		/// Конструктор с параметрами
		/// </summary>
		/// <param name="id">Идентификатор</param>
		/// <param name="msg">Сообщение</param>
		public IdentityMessage(int id, string msg)
		{
			Id = id;
			Message = msg;
		}

		/// <summary>
		/// A new options object is built on every read, so callers may change their copy.
		/// </summary>
		public static JsonSerializerOptions JsonOptions
		{
			get
			{
				JsonSerializerOptions options = new JsonSerializerOptions();
				options.IncludeFields = true;
				options.WriteIndented = true;
				// Preserve writes $id/$ref metadata, so readers need the same setting to parse the
				// output.
				options.ReferenceHandler = ReferenceHandler.Preserve;
				options.Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic);
                return options;
			}
		}


	}
}
