/*
 * Copies validation errors from one ModelStateDictionary into another under a key prefix, and
 * flattens a ModelStateDictionary into a map from key to messages.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Расширения для ошибок проверки целостности модели контроллера.
/// </summary>
internal static class ModelStateDictionaryExtensions
{
	/// <summary>
	/// Добавить ошибки указанной секции.
	/// </summary>
	/// <param name="to">К какому набору ошибок добавить ошибки.</param>
	/// <param name="sectionName">Имя секции.</param>
	/// <param name="from">Из какого набора брать ошибки.</param>
	public static void MergeSection(this ModelStateDictionary to, string sectionName, ModelStateDictionary from)
	{
		// A valid source has no errors to copy, so nothing is added.
		if (from.IsValid)
		{
			return;
		}

		foreach ((string key, ModelStateEntry value) in from)
		{
			foreach (ModelError error in value.Errors)
			{
				// Each key gains the section as a dotted prefix: section "Address" and key "City"
				// give "Address.City", and an empty key gives "Address.". Only message text is
				// copied, one entry per error.
				to.AddModelError($"{sectionName}.{key}", error.ErrorMessage);
			}
		}
	}

	/// <summary>
	/// Получить ошибки проверки целостности модели контроллера c секциями.
	/// </summary>
	/// <param name="modelState">Ошибки проверки целостности модели контроллера.</param>
	public static Dictionary<string, string[]> ToDictionary(this ModelStateDictionary modelState)
	{
		// With two selector arguments this call binds to LINQ's ToDictionary, not to this method.
		// Keys without errors map to empty arrays.
		return modelState.ToDictionary(item => item.Key, item => item.Value.Errors.Select(error => error.ErrorMessage)
			.ToArray());
	}
}
