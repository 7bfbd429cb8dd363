using System.Runtime.Serialization;

namespace Welletec
{
	/// <summary>
	/// Базовое исключение: сообщение об ошибке и её подробное описание.
	/// </summary>
	[Serializable]
	public class ExceptionBase : Exception
	{
		public ExceptionBase()
		{
		}

		public ExceptionBase(string message)
			: base(message)
		{
		}

		public ExceptionBase(string message, string description)
			: base(message)
		{
			Description = description;
		}

		public ExceptionBase(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public ExceptionBase(string message, string description, Exception innerException)
			: base(message, innerException)
		{
			Description = description;
		}

		protected ExceptionBase(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Description = info.GetString(nameof(Description));
		}

		/// <summary>
		/// Подробное описание ошибки.
		/// </summary>
		public string Description { get; }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(nameof(Description), Description);
		}
	}
}
