/*
 * Joins all error messages of one ModelStateEntry into a single string.
 */
using System.Linq;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Расширения для элемента <see cref="ModelStateEntry"/>.
/// </summary>
internal static class ModelStateEntryExtensions
{
    /// <summary>
    /// Текст всех ошибок элемента.
    /// </summary>
    /// <param name="entry">Элемент, содержащий ошибки.</param>
    /// <param name="separator">Разделитель текстов ошибок.</param>
    public static string ToSeparatedString(this ModelStateEntry entry, string separator)
	{
		// A null or valid entry yields an empty string; otherwise messages are joined, so "A" and
		// "B" with ", " give "A, B".
		if (entry == null || entry.ValidationState == ModelValidationState.Valid)
		{
			return string.Empty;
		}

		return string.Join(separator, entry.Errors.Select(item => item.ErrorMessage));
	}
}
