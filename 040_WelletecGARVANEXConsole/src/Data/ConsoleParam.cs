/*
 * Holds one console setting as a typed value (ValueObject) together with its text form (Value) and
 * JSON forms of the value and of its selectable options. The value type T comes either from a Type
 * passed in or from resolving the Typedesc string. ValueToJson and ValueFromJson move the value
 * between ValueObject and ValueJson. SelectSourceToJson and SelectSourceFromJson do the same for
 * the option list. All of these depend on T being set first. ToDB passes the whole object to the
 * PostgreSQL engine for saving.
 */
using Welletec.GARVANEX.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Console.Data
{
	public class ConsoleParam
	{
		public int OrderNum { get; set; } = 0;

		public bool NoValid { get; set; } = false;

		public string Name { get; set; } = "";

		public string Value { get; set; } = "";

		public int Id { get; set; } = 0;

		public bool Clearable { get; set; } = true;

		public string SelectSourceJson { get; set; } = "";

		public string ValueJson { get; set; } = "";

		public string Displayname { get; set; } = "";

		public string Description { get; set; } = "";

		public bool SuperuserOnly { get; set; } = true;

		/// <summary>
		/// Является персональным, то есть записи могут дублироваться для каждого пользователя
		/// </summary>
		public bool Personal { get; set; } = false;

		public bool Invisible { get; set; } = true;

		public string Username { get; set; } = "";

		public string ChangeUsername { get; set; } = "";

		private object? valueObject;

		public Type? T { get; set; }

		public object DefaultValue { get; set; }

		public object ValueObject
		{
			get { return valueObject; }
			set
			{
				valueObject = value;
				// Assigning ValueObject always refreshes Value with its ToString text, or an empty
				// string when the value is null.
				Value = valueObject?.ToString() ?? "";
			}
		}

		public bool Selectable { get; set; }

		public string Typedesc { get; set; }

		public int? PlatformID { get; set; }

		public DateTime? ChangeDate { get; set; }

		/// <summary>
		/// Empty when no change date is set; otherwise day-month-two-digit-year followed by 24-hour
		/// hours and minutes.
		/// </summary>
		public string ChangeDateString =>
			!ChangeDate.HasValue ? string.Empty : ChangeDate.Value.ToString("dd-MM-yy HH:mm");

		[JsonIgnore]
		public List<SelectableValue>? SelectSource { get; set; }

		[JsonConstructor]
		public ConsoleParam(string typedesc)
		{
			Typedesc = typedesc;
			// An unresolvable type name falls back to object, so the initial value becomes
			// object's default.
			var type = Welletec.GARVANEX.Common.TypeExtensions.FindType(typedesc);
			if (type == null)
				T = typeof(object);
			else
				T = type;

			ValueObject = T.GetDefaultValue();
		}

		public ConsoleParam(string name, Type t, string display, bool selectable, object? defaultValue,
			bool personal = false, bool invisible = true, int? platformID = null, bool signRequired = false)
		{
			Name = name;
			T = t;
			// FullName can be null for some types, such as generic type parameters; Name is used
			// in that case.
			Typedesc = t.FullName == null ? t.Name : t.FullName;
			DefaultValue = defaultValue;
			Displayname = display;
			Selectable = selectable;
			Personal = personal;
			Invisible = invisible;
			if (Selectable)
				SelectSource = new List<SelectableValue>();
			if (T != null)
			{
				if (defaultValue != null)
				{
					// The default is converted to T, so an int 5 given for a string setting is
					// stored as "5".
					ValueObject = Convert.ChangeType(defaultValue, T);
				}
				else
					ValueObject = T.GetDefaultValue();
			}

			PlatformID = platformID;
		}

		public void Reset()
		{
			if (Selectable)
			{
				// Boolean settings reset to false whatever their options are.
				if (T.Name == "Boolean" || T.Name == "System.Boolean")
				{
					ValueObject = false;
					Value = "false";
				}
				else
				{
					// Other selectable types take the first option; with no options they fall
					// through to the type default.
					var v = SelectSource?.FirstOrDefault();
					if (v != null)
					{
						ValueObject = Convert.ChangeType(v.ValueObject, T);
						Value = v == null ? string.Empty : v.Value;
						return;
					}
				}
			}

			// Value is cleared after the setter ran, so a reset non-selectable int shows empty
			// text rather than "0".
			ValueObject = T.GetDefaultValue();
			Value = string.Empty;
		}

		public void SelectSourceToJson()
		{
			try
			{
				// Serialization errors are swallowed, which leaves the previous SelectSourceJson
				// in place.
				SelectSourceJson = JsonSerializer.Serialize(SelectSource, CommonSerializeOptions.Get());
			}
			catch
			{
			}
		}

		public void SelectSourceFromJson()
		{
			// Empty JSON yields an empty list, while a parse failure keeps the earlier
			// SelectSource.
			if (!string.IsNullOrEmpty(SelectSourceJson))
			{
				try
				{
					SelectSource =
						JsonSerializer.Deserialize<List<SelectableValue>>(SelectSourceJson, CommonSerializeOptions.Get()) ??
						new List<SelectableValue>();

				}
				catch
				{
				}
			}
			else SelectSource = new List<SelectableValue>();

			if (SelectSource != null && SelectSource.Count() > 0)
			{
				try
				{
					// Rebuilds typed values from the stored strings. A failed conversion skips only
					// that option.
					SelectSource.ForEach(s =>
					{
						try
						{
							s.ValueObject = T.IsEnum ? Enum.Parse(T, s.Value) : Convert.ChangeType(s.Value, T);
						}
						catch
						{
						}
					});
				}
				catch
				{
				}
			}

		}

		public void ValueFromJson()
		{
			if (T != null)
			{
				// Ensures there is a value to keep if ValueJson is empty or fails to deserialize.
				if (ValueObject == null) ValueObject = T.GetDefaultValue();

				if (!string.IsNullOrEmpty(ValueJson))
				{
					try
					{
						// JSON "null" sets ValueObject to null, and Value then becomes "".
						ValueObject = JsonSerializer.Deserialize(ValueJson, T, CommonSerializeOptions.Get());
					}
					catch (Exception ex)
					{
						var str = ex.Message;
					}
				}
			}

			// Value is recomputed even when T is null.
			Value = ValueObject?.ToString() ?? "";
		}

		public void ValueToJson()
		{
			try
			{
				// Serializes as the declared type T rather than the runtime type; on failure
				// ValueJson keeps its old content.
				ValueJson = JsonSerializer.Serialize(ValueObject, T, CommonSerializeOptions.Get());
			}
			catch (Exception ex)
			{
				var str = ex.Message;
			}
		}

		public bool ToDB(ConsolePGSQLEngine pgEngine, string username, bool signRequired = false)
		{
			// Returns the engine's result directly and always passes false as the third argument.
			return pgEngine.SaveConsoleParam(this, username, false, signRequired);
		}
	}
}
