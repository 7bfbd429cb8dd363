using System;
using System.Runtime.Serialization;

namespace Welletec.Data
{
	/// <summary>
	/// Исключение для репозитория. Это исключение следует
	/// вызывать в операциях репозитория при возникновении
	/// ошибок которые можно определить как ошибки и обработать.
	/// </summary>
	/// <remarks>
	/// Репозиторий при обработке ошибок из других источников должен оборачивать
	/// их в <see cref="RepositoryException">RepositoryException</see> .
	/// </remarks>
	[Serializable]
	public class RepositoryException : ExceptionBase
	{
		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public RepositoryException ()
            : base ()
        {
		}

		/// <summary>
		/// Конструктор основного сообщения об ошибке.
		/// </summary>
		/// <param name="message">Сообщения об ошибке</param>
		public RepositoryException (string message)
            : base(message)
        {
		}

		/// <summary>
		/// Конструктор основного сообщения об ошибке.
		/// </summary>
		/// <param name="message">Сообщения об ошибке.</param>
		/// <param name="description">Подробное описание ошибки.</param>
		public RepositoryException (string message, string description)
            : base (message, description)
        {
		}

		/// <summary>
		/// Конструктор обертывания внутренней ошибки.
		/// </summary>
		/// <remarks>
		/// Параметр <paramref name="message"/> должен содержать в себе сообщение
		/// преобразующее ошибку источника в ошибку репозитория.
		/// 	<code>
		///     catch (Exception e)
		///     {
		///       throw new RepositoryException("Ошибка репрезентации файлом...", e);
		///     }
		/// </code>
		/// </remarks>
		/// <param name="message">Сообщения об ошибке</param>
		/// <param name="innerException">Ексепшн источник.</param>
		public RepositoryException (string message, Exception innerException)
            : base(message, innerException)
        {
		}

		/// <summary>
		/// Конструктор обертывания внутренней ошибки.
		/// </summary>
		/// <remarks>
		/// Параметр <paramref name="message"/> должен содержать в себе сообщение
		/// преобразующее ошибку источника в ошибку репозитория.
		/// 	<code>
		///     catch (Exception e)
		///     {
		///       throw new RepositoryException("Ошибка репрезентации файлом...", e);
		///     }
		/// </code>
		/// </remarks>
		/// <param name="message">Сообщения об ошибке</param>
		/// <param name="description">Подробное описание ошибки.</param>
		/// <param name="innerException">Ексепшн источник.</param>
		public RepositoryException (string message, string description, Exception innerException)
            : base (message, description, innerException)
        {
		}

		/// <summary>
		/// Конструктор десериализации.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		protected RepositoryException(
            SerializationInfo info, 
            StreamingContext context)
			: base(info, context)
        {            		
		}
	}
}
