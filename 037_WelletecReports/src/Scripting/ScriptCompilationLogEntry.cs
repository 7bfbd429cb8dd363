using System;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Welletec.Reports.Scripting
{
	/// <summary>
	/// Содержит описание ошибки компиляции.
	/// </summary>
	public class ScriptCompilationLogEntry
	{
		/// <summary>
		/// Internal so that only the library creates entries from build results.
		/// </summary>
		[TargetedPatchingOptOut("Performance critical to inline this type of method across NGen image boundaries")]
		internal ScriptCompilationLogEntry(string code, Guid scriptFunctionId, int startLine, int startColumn, int endLine, int endColumn, string message)
		{
			Code = code;
			ScriptFunctionId = scriptFunctionId;
			StartLine = startLine;
			StartColumn = startColumn;
			EndLine = endLine;
			EndColumn = endColumn;
			Message = message;
		}

		/// <summary>
		/// Compiler diagnostic code such as CS1002.
		/// </summary>
		public string Code { get; }

		/// <summary>
		/// Текст сообщения компилятора.
		/// </summary>
		public string Message { get; }

		/// <summary>
		/// Строка начала провалившегося фрагмента скрипта.
		/// </summary>
		public int StartLine { get; }

		/// <summary>
		/// Строка окончания провалившегося фрагмента скрипта.
		/// </summary>
		public int EndLine { get; }

		/// <summary>
		/// Колонка начала провалившегося фрагмента скрипта.
		/// </summary>
		public int StartColumn { get; }

		/// <summary>
		/// Колонка окончания провалившегося фрагмента скрипта.
		/// </summary>
		public int EndColumn { get; }

		/// <summary>
		/// Identifies the script function whose code produced this entry.
		/// </summary>
		public Guid ScriptFunctionId { get; }
	}
}
