/*
 * Runs script functions that exist as public static methods on one compiled type, and assigns that
 * type's public static fields. Invoke finds the method named after the script's Id, calls it with
 * the given arguments, and wraps any failure in ScriptExecutionException. For an exception thrown
 * inside the script, it attaches a multi-line text naming the error, the element that owns the
 * script and, when found, the object being processed. The private helpers build that text from the
 * owner's type and from the arguments.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Welletec.Reports.Scripting
{
	/// <summary>
	/// Выполняет вызов скриптовых функций.
	/// </summary>
	public class ScriptEngine
	{
		private readonly Type _Type;

		internal ScriptEngine(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			_Type = type;
		}

		/// <summary>
		/// Выполняет скриптовую функцию.
		/// </summary>
		/// <param name="script">Скрипт.</param>
		/// <param name="args">Аргументы функции.</param>
		/// <returns>Возвращаемое значение в соответствии со скриптом.</returns>
		/// <exception cref="ArgumentNullException">
		/// <para>Передан null в качестве скрипта.</para>
		/// </exception>
		public object Invoke(ScriptFunction script, params object[] args)
		{
			if (script == null)
				throw new ArgumentNullException("script");

			// The method name is "S" followed by the Id in Guid format N, which is 32 lowercase
			// hex digits with no hyphens or braces, so the compiled type must use exactly that
			// naming.
			MethodInfo method = _Type.GetMethod("S" + script.Id.ToString("N"), BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod);
			if (method == null)
				throw new ScriptExecutionException(string.Format(Resources.ScriptsMethod_NotFound, (script.Name != null ? script.Name : "")));

			try
			{
				// The args go to the method unchanged. A count or type mismatch makes
				// MethodInfo.Invoke throw something other than TargetInvocationException, which
				// the last catch wraps.
				return method.Invoke(null, args);
			}
			catch (TargetInvocationException tie)
			{
				// An exception from inside the script arrives wrapped in
				// TargetInvocationException. Its inner exception is rewrapped with the extended
				// description, so the location text travels together with the original exception.
				if (tie.InnerException != null)
				{
					var extendedException = new TargetInvocationException(CreateExtendedDescription(tie.InnerException, script, args), tie.InnerException);
					throw new ScriptExecutionException(string.Format(Resources.ScriptsMethod_InvocationError, (script.Name != null ? script.Name : "")), extendedException);
				}

				throw new ScriptExecutionException(string.Format(Resources.ScriptsMethod_InvocationError, (script.Name != null ? script.Name : "")), tie);
			}
			catch (Exception ex)
			{
				// This catch sees only what the TargetInvocationException catch did not handle,
				// such as reflection errors from mismatched arguments.
				throw new ScriptExecutionException(string.Format(Resources.ScriptsMethod_InvocationError, (script.Name != null ? script.Name : "")), ex);
			}
		}

		/// <summary>
		/// Устанавливает значение свойства класса.
		/// </summary>
		/// <param name="fieldName">Имя свойства класса.</param>
		/// <param name="value">Новое значение свойства.</param>
		/// <exception cref="ArgumentNullException">
		/// <para>Передан null в качестве имени свойства класса.</para>
		/// </exception>
		public void SetStaticFieldValue(string fieldName, object value)
		{
			if (fieldName == null)
				throw new ArgumentNullException(nameof(fieldName));

			// IgnoreCase lets "value" match a field named Value. A name with no public static
			// field is ignored without error, while a value of the wrong type makes SetValue throw
			// ArgumentException.
			FieldInfo field = _Type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
			if (field == null)
				return;

			field.SetValue(null, value);
		}

		private static string CreateExtendedDescription(Exception ex, ScriptFunction script, object[] args)
		{
			// The result has two lines (error and source), or three when a processed object's name
			// is found, joined with Environment.NewLine.
			string baseDescription = "Ошибка: " + ex.Message;
			string sourceDescription = "Источник: " + GetScriptOwnerDisplayPath(script) + ".";

			string processingObjectName = FindProcessableObjectName(args);
			if (processingObjectName != null)
				processingObjectName = "Обрабатываемый объект: " + processingObjectName + ".";

			if (processingObjectName == null)
			{
				return string.Join(Environment.NewLine, new string[]
				{
					baseDescription,
					sourceDescription
				});
			}

			return string.Join(Environment.NewLine, new string[]
			{
					baseDescription,
					sourceDescription,
					processingObjectName
			});
		}

		private static string GetScriptOwnerDisplayPath(ScriptFunction script)
		{
			// The checks run in order, and the first owner type that matches decides the text; an
			// owner of none of these types yields "Неизвестен".
			StatefulElement owner = script.Owner;

			if (owner is ConfigurationBase)
				return "Глобальные функции";

			if (owner is DocumentTemplateData documentTemplateData)
				return "Шаблон \"" + documentTemplateData.Document.Description.Name + "\"";

			if (owner is PageTemplateData pageTemplateData)
				return "Страница " + GetPageIndex(pageTemplateData.Page);

			if (owner is RectangleTemplateData rectangleTemplateData)
			{
				// For example, an unnamed rectangle on the second page with Ocl attribute X gives
				// "Страница 2, <Прямоугольник> (X)".
				string rectangleName = string.IsNullOrEmpty(rectangleTemplateData.Rectangle.Name) ? "<Прямоугольник>" : rectangleTemplateData.Rectangle.Name;
				string ocl = GetOcl(rectangleTemplateData.Attributes);
				if (string.IsNullOrEmpty(ocl) == false)
					rectangleName += " (" + ocl + ")";

				return $"Страница {GetPageIndex(rectangleTemplateData.Rectangle.Page)}, {rectangleName}";
			}

			if (owner is TableCellTemplateData tableCellTemplateData)
			{
				string tableName = string.IsNullOrEmpty(tableCellTemplateData.TableCell.Table.Name) ? "<Таблица>" : tableCellTemplateData.TableCell.Table.Name;
				string cellDescription = $"Ячейка ({tableCellTemplateData.TableCell.Row}, {tableCellTemplateData.TableCell.Column})";
				string ocl = GetOcl(tableCellTemplateData.Attributes);
				if (string.IsNullOrEmpty(ocl) == false)
					cellDescription += " (" + ocl + ")";

				return $"Страница {GetPageIndex(tableCellTemplateData.TableCell.Table.Page)}, {tableName}, {cellDescription}";
			}

			if (owner is OutputModel outputModel)
			{
				if (!string.IsNullOrEmpty(outputModel.Name))
					return outputModel.Name;

				return "<Модель вывода>";
			}

			if (owner is OutputModelRowMultiplierSettings multiplierSettings)
			{
				OutputModelSection section = multiplierSettings.Row.Table.Section;
				string rowDescription = $"Строка {multiplierSettings.Row.Index}";

				if (section.AfterChildrenTable == multiplierSettings.Row.Table)
					return $"Секция {section.Expression}, " +
						   $"Таблица после потомков, {rowDescription}";

				return "Секция " + section.Expression + ", " + rowDescription;
			}

			if (owner is OutputModelSectionTableCell outCell)
			{
				OutputModelSection section = outCell.Table.Section;
				string rowDescription = $"Строка {outCell.Row.Index}";
				string expression = string.IsNullOrEmpty(outCell.Expression) ? "<Ячейка>" : outCell.Expression;

				if (section.AfterChildrenTable == outCell.Table)
					return $"Секция {section.Expression}, " +
						   $"Таблица после потомков, {rowDescription}, {expression}";

				return $"Секция {section.Expression}, {rowDescription}, {expression}";
			}

			return "Неизвестен";
		}

		private static int GetPageIndex(Page page)
		{
			// Converts the zero-based list index to a page number, so index 0 gives 1; a page
			// absent from its document's list gives -1.
			int index = page.Document.Pages.IndexOf(page);
			if (index != -1)
				return index + 1;

			return -1;
		}

		private static string GetOcl(AttributeCollection attrs)
		{
			// Returns null when the attribute is missing, when its value is not a string, or when
			// the string is empty.
			object oclValue = attrs["Ocl"]?.Value;
			if (oclValue is string ocl == false || string.IsNullOrEmpty(ocl))
				return null;

			return ocl;
		}

		private static string FindProcessableObjectName(object[] objects)
		{
			// Matches on the runtime type's simple name only, so a class named ProcessableObject
			// in any namespace qualifies, and only the first match is used.
			object pobject =
				objects.FirstOrDefault(i => i != null && i.GetType().Name == "ProcessableObject");

			if (pobject == null)
				return null;

			string name;
			try
			{
				// Read through dynamic because the type is known only by name. A missing Name
				// member throws and is caught below, and a Name that is not a string becomes null
				// through as.
				dynamic className = pobject;
				name = className.Name as string;
			}
			catch (Exception)
			{
				//если объект не удовлтетворяет нужному интерфейсу
				return null;
			}

			if (string.IsNullOrEmpty(name))
				return null;

			return name;
		}
	}
}
