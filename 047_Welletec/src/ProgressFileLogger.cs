using System;
using System.IO;
using System.Text;
using Welletec.Extensions;

namespace Welletec
{
	/// <summary>
	/// Записывает сообщения о ходе процесса в файл.
	/// </summary>
	public class ProgressFileLogger<T> : IDisposable, IProgress<T>
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="ProgressFileLogger{T}"/> с указанным путем к файлу.
		/// </summary>
		/// <param name="path">Путь к файлу журнала.</param>
		public ProgressFileLogger(string path)
		{
			// Whitespace-only paths are rejected along with null and empty ones.
			if (string.IsNullOrWhiteSpace(path))
			{
				throw new ArgumentException("Value cannot be null or whitespace.", nameof(path));
			}

			// Creates any missing parent folders before the file is opened.
			Directory.CreateDirectory(Path.GetDirectoryName(path) ?? string.Empty);

			// Create truncates an existing file and writes from its start. FileShare.Read lets
			// other processes read the log while it is open.
			_FileStream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.Read);
		}

		/// <summary>
		/// Записывает значение в файл журнала.
		/// </summary>
		/// <param name="value">Записываемое значение.</param>
		public void Report(T value)
		{
			// The stream is null after Close, so later reports are silently ignored.
			if (_FileStream == null)
			{
				return;
			}

			try
			{
				// Null values and values whose ToString is empty write nothing. A trailing newline
				// is added only when the message lacks one.
				var message = value?.ToString() ?? string.Empty;
				if (message != string.Empty)
				{
					if (message.EndsWith(Environment.NewLine))
					{
						_FileStream.Write(Encoding.UTF8.GetBytes(message));
					}
					else
					{
						_FileStream.Write(Encoding.UTF8.GetBytes(message + Environment.NewLine));
					}
				}
			}
			catch (Exception ex)
			{
				// Write failures are logged here instead of rethrown, so the caller's work
				// continues.
				LoggerBase.Create("Common").Error("Не удалось произвести запись в файл журнала процесса.", ex.GetMessage());
			}
		}

		/// <summary>
		/// Закрывает файл журнала.
		/// </summary>
		public virtual void Close()
		{
			if (_FileStream == null)
			{
				return;
			}

			try
			{
				_FileStream.Close();
			}
			catch (Exception ex)
			{
				LoggerBase.Create("Common").Error("Не удалось закрыть файл журнала процесса.", ex.GetMessage());
			}
			finally
			{
				// Cleared even when Close throws, so repeated Close or Dispose calls do nothing.
				_FileStream = null;
			}
		}

		/// <summary>
		/// Освобождает ресурсы.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Освобождает ресурсы.
		/// </summary>
		/// <param name="disposing">true, если вызван из <see cref="Dispose()"/>.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
		}

		private FileStream _FileStream;
	}
}
