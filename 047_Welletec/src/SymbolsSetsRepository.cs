using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using Welletec.Extensions;
using Welletec.Profiles;

namespace Welletec
{
	/// <summary>
	///     Предоставляет поставщика служб наборов символов <see cref="SymbolsSet" />, имеющих разные
	///     способы предоставления, доступа и обеспечения уровней обслуживания.
	/// </summary>
	public static class SymbolsSetsRepository
	{
		private const string SYMBOLS_SETS_NODE_NAME = "Symbols";
		private const string RECENT_SYMBOLS_SET_NODE_NAME = "RecentSymbols";
		/// <summary>
		/// This is the size limit passed to every recent-symbols set.
		/// </summary>
		private const int RECENT_SYMBOLS_CAPACITY = 16;

		/// <summary>
		///     Создает новый <see cref="SymbolsSet" /> с заданными параметрами.
		/// </summary>
		/// <param name="name">Название набора символов. Должно быть уникальным.</param>
		/// <param name="symbols">Символы в виде перечисления <see cref="IEnumerable{T}" />.</param>
		/// <returns>
		///     Новый <see cref="SymbolsSet" />.
		/// </returns>
		/// <exception cref="ArgumentException">
		///     <paramref name="name" /> совпадает с названием уже существующего набора символов.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="name" /> является пустой строкой ("") или
		///     <see langword="null" />.
		/// </exception>
		/// <exception cref="InvalidOperationException">В случае возникновения иных исключительных ситуаций.</exception>
		public static SymbolsSet CreatePreferred(string name, IEnumerable<char> symbols = null)
		{
			try
			{
				ProfileNode symbolsParams =
					ProfilesManager.Open(Globals.ComplexProfileId).CommonSection.ChildNodes.Ensure(SYMBOLS_SETS_NODE_NAME);

				// The named sets are kept in the shared section of the profile, and the user's
				// recent sets are kept in the user section.
				if (symbolsParams.Parameters.Contains(name))
					throw new ArgumentException(Resources.SymbolsSetWithSameNameAlreadyExist);

				ProfileParameter param =
					symbolsParams.Parameters.Ensure(name, ProfileParameterValueType.String);
				// The symbols are gathered into a set, whose text is the comma-separated hex codes and
				// ranges that SymbolsSet.Parse reads back when the set is rebuilt from the stored value.
				param.Value = symbols?.Aggregate(new SymbolsSet(name), (set, symbol) => { set.Add(symbol); return set; }).ToString();

				return new SymbolsSet(name, param.GetValueAs<string>());
			}
			catch (ArgumentException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToCreateSymbolsSet, ex);
			}
		}

		/// <summary>
		///     Создает новый <see cref="SymbolsSet" /> с заданными параметрами.
		/// </summary>
		/// <param name="name">Название набора символов. Должно быть уникальным.</param>
		/// <param name="symbols">Символы в виде перечисления <see cref="IEnumerable{T}" />.</param>
		/// <returns>
		///     Новый <see cref="SymbolsSet" />.
		/// </returns>
		/// <exception cref="InvalidOperationException">В случае возникновения иных исключительных ситуаций.</exception>
		public static SymbolsSet CreateRecent(string name, IEnumerable<char> symbols = null)
		{
			try
			{
				ProfileNode recentSymbolsParams =
					ProfilesManager.Open(Globals.ComplexProfileId)
						.UserSection.ChildNodes.Ensure(RECENT_SYMBOLS_SET_NODE_NAME);
				ProfileParameter param =
					recentSymbolsParams.Parameters.Ensure(name, ProfileParameterValueType.String);
				param.Value = symbols?.Aggregate(new SymbolsSet(name), (set, symbol) => { set.Add(symbol); return set; }).ToString();

				return new RecentSymbolsSet(name, param.GetValueAs<string>(), RECENT_SYMBOLS_CAPACITY);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToCreateSymbolsSet, ex);
			}
		}

		/// <summary>
		///     Удаляет <see cref="SymbolsSet" />, заданный параметрами <paramref name="set" />.
		/// </summary>
		/// <param name="set">
		///     Удаляемый <see cref="SymbolsSet" />.
		/// </param>
		public static void DeletePreferred(SymbolsSet set)
		{
			try
			{
				ProfileNode symbolsParams = ProfilesManager.Open(Globals.ComplexProfileId).CommonSection.ChildNodes[
					SYMBOLS_SETS_NODE_NAME
				];
				if (symbolsParams == null)
					return;

				// Deleting a set only needs its name; a missing node or parameter is left alone
				// without error.
				ProfileParameter param = symbolsParams.Parameters[set.Name];
				if (param != null)
					symbolsParams.Parameters.Remove(param);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToDeleteSymbolsSet, ex);
			}
		}

		/// <summary>
		///     Удаляет <see cref="SymbolsSet" />, заданный параметрами <paramref name="set" />.
		/// </summary>
		/// <param name="set">
		///     Удаляемый <see cref="SymbolsSet" />.
		/// </param>
		public static void DeleteRecent(SymbolsSet set)
		{
			try
			{
				ProfileNode recentSymbolsParams = ProfilesManager.Open(Globals.ComplexProfileId).UserSection.ChildNodes[
					RECENT_SYMBOLS_SET_NODE_NAME
				];
				if (recentSymbolsParams == null)
					return;

				ProfileParameter param = recentSymbolsParams.Parameters[set.Name];
				if (param != null)
					recentSymbolsParams.Parameters.Remove(param);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToDeleteSymbolsSet, ex);
			}
		}

		/// <summary>
		///     Получает коллекцию всех <see cref="SymbolsSet" />, устанавливаемых по умолчанию,
		///     имеющихся в репозитории.
		/// </summary>
		/// <returns>
		///     Коллекция всех <see cref="SymbolsSet" />, устанавливаемых по умолчанию,
		///     имеющихся в репозитории.
		/// </returns>
		/// <exception cref="InvalidOperationException">В случае возникновения иных исключительных ситуаций.</exception>
		public static List<SymbolsSet> ReadAllPreferred()
		{
			var sets = new List<SymbolsSet>();

			try
			{
				ProfileNode symbolsParams =
					ProfilesManager.Open(Globals.ComplexProfileId).CommonSection.ChildNodes.Ensure(SYMBOLS_SETS_NODE_NAME);

				// An empty node means first use, so the sets from the "custom" XML group are
				// copied into the profile and returned.
				if (!symbolsParams.Parameters.Any())
				{ // при первом входе забирем символы из файла
					sets.AddRange(GetSymbolsSetsFromXml("custom"));
					foreach (SymbolsSet set in sets)
						symbolsParams.Parameters.Ensure(set.Name, ProfileParameterValueType.String).Value = set.ToString();

					return sets;
				}

				foreach (ProfileParameter parameter in symbolsParams.Parameters)
				{
					var set = new SymbolsSet(parameter.Name, parameter.GetValueAs<string>());
					sets.Add(set);
				}
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToReadSymbolsSets, ex);
			}

			return sets;
		}

		/// <summary>
		///     Получает <see cref="SymbolsSet" />, устанавливаемый по умолчанию, с заданным именем,
		///     имеющийся в репозитории.
		/// </summary>
		/// <param name="name">Название набора символов.</param>
		/// <returns>
		///     <see cref="SymbolsSet" />, устанавливаемый по умолчанию, с заданным именем, имеющийся в репозитории.
		/// </returns>
		/// <exception cref="InvalidOperationException">В случае возникновения иных исключительных ситуаций.</exception>
		public static SymbolsSet ReadPreferred(string name)
		{
			try
			{
				ProfileNode symbolsParams =
					ProfilesManager.Open(Globals.ComplexProfileId).CommonSection.ChildNodes[
						SYMBOLS_SETS_NODE_NAME];

				// An unknown name gives an empty set, not an error.
				if (symbolsParams == null)
					return new SymbolsSet(name);

				if (symbolsParams.Parameters.Contains(name))
				{
					ProfileParameter parameter = symbolsParams.Parameters[name];
					return new SymbolsSet(name, parameter.GetValueAs<string>());
				}

				return new SymbolsSet(name);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToReadSymbolsSet, ex);
			}
		}


		/// <summary>
		///     Получает <see cref="SymbolsSet" />, последний используемый, с заданным именем, имеющийся в репозитории.
		/// </summary>
		/// <param name="name">Название набора символов.</param>
		/// <returns>
		///     <see cref="SymbolsSet" />, последний используемый, с заданным именем, имеющийся в репозитории.
		/// </returns>
		/// <exception cref="InvalidOperationException">В случае возникновения иных исключительных ситуаций.</exception>
		public static SymbolsSet ReadRecent(string name)
		{
			try
			{
				ProfileNode recentSymbolsParams =
					ProfilesManager.Open(Globals.ComplexProfileId).UserSection.ChildNodes[RECENT_SYMBOLS_SET_NODE_NAME];

				if (recentSymbolsParams == null)
					return new RecentSymbolsSet(name, RECENT_SYMBOLS_CAPACITY);

				ProfileParameter parameter = recentSymbolsParams.Parameters[name];
				if (parameter != null)
					return new RecentSymbolsSet(name, parameter.GetValueAs<string>(), RECENT_SYMBOLS_CAPACITY);

				return new RecentSymbolsSet(name, RECENT_SYMBOLS_CAPACITY);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToReadSymbolsSet, ex);
			}
		}

		/// <summary>
		///     Получает перечень наборов символов.
		/// </summary>
		/// <returns>
		///     Коллекция наборов символов.
		/// </returns>
		/// <exception cref="InvalidOperationException">В случае возникновения иных исключительных ситуаций.</exception>
		public static List<SymbolsSet> ReadStandart()
		{
			var sets = new List<SymbolsSet>();
			// The standard sets are read from the resource every time and are never stored in the
			// profile.
			sets.AddRange(GetSymbolsSetsFromXml("standart"));

			return sets;
		}

		/// <summary>
		///     Переименовывает <see cref="SymbolsSet" />.
		/// </summary>
		/// <param name="set">Переименовываемый <see cref="SymbolsSet" />.</param>
		/// <param name="newName">Новое название.</param>
		/// <returns>Переименованный <see cref="SymbolsSet" />.</returns>
		/// <exception cref="ArgumentException">
		///     <paramref name="newName" /> совпадает с названием уже существующего набора символов.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="newName" /> является пустой строкой ("") или
		///     <see langword="null" />.
		/// </exception>
		/// <exception cref="InvalidOperationException">В случае возникновения иных исключительных ситуаций.</exception>
		public static SymbolsSet RenamePreferred(SymbolsSet set, string newName)
		{
			try
			{
				ProfileNode symbolsParams =
					ProfilesManager.Open(Globals.ComplexProfileId).CommonSection.ChildNodes.Ensure(SYMBOLS_SETS_NODE_NAME);

				// The new name is checked only against existing names. Renaming to the current
				// name therefore fails as a duplicate, and a set that does not exist yet is
				// created by Ensure.
				if (symbolsParams.Parameters.Contains(newName))
					throw new ArgumentException(Resources.SymbolsSetWithSameNameAlreadyExist);

				// Ensure adds an empty parameter when the old name is missing, so the renamed set
				// is then empty.
				ProfileParameter param = symbolsParams.Parameters.Ensure(set.Name, ProfileParameterValueType.String);
				param.Name = newName;

				return new SymbolsSet(newName, param.GetValueAs<string>());
			}
			catch (ArgumentException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToRenameSymbolsSet, ex);
			}
		}

		/// <summary>
		///     Загружает состав <see cref="SymbolsSet" />, устанавливаемый по умолчанию,
		///     по параметрам.
		/// </summary>
		/// <param name="set">
		///     Загружаемый <see cref="SymbolsSet" />.
		/// </param>
		public static void UpdatePreferred(SymbolsSet set)
		{
			try
			{
				ProfileNode symbolsParams =
					ProfilesManager.Open(Globals.ComplexProfileId).CommonSection.ChildNodes.Ensure(SYMBOLS_SETS_NODE_NAME);
				ProfileParameter param = symbolsParams.Parameters.Ensure(set.Name, ProfileParameterValueType.String);
				param.Value = set.ToString();
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToSaveSymbolsSet, ex);
			}
		}

		/// <summary>
		///     Загружает состав последнего используемого <see cref="SymbolsSet" />, по параметрам.
		/// </summary>
		/// <param name="set">
		///     Загружаемый <see cref="SymbolsSet" />.
		/// </param>
		public static void UpdateRecent(SymbolsSet set)
		{
			try
			{
				ProfileNode symbolsParams =
					ProfilesManager.Open(Globals.ComplexProfileId).UserSection.ChildNodes.Ensure(RECENT_SYMBOLS_SET_NODE_NAME);
				ProfileParameter param = symbolsParams.Parameters.Ensure(set.Name, ProfileParameterValueType.String);
				param.Value = set.ToString();
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToSaveSymbolsSet, ex);
			}
		}

		private static List<SymbolsSet> GetSymbolsSetsFromXml(string symbolsSetsGroupName)
		{
			var sets = new List<SymbolsSet>();
			// The resource is loaded outside the try block, so errors while loading it are not
			// wrapped.
			string xml = Assembly.GetExecutingAssembly().GetTextResource("UnicodeSymbols.xml");

			try
			{
				// If the document has no root, the null-conditional gives null to foreach, which
				// throws; the catch below wraps that error.
				foreach (XElement query in XDocument.Parse(xml).Root?.Elements(symbolsSetsGroupName))
				{
					foreach (XElement element in query.Elements("set"))
					{
						XAttribute name;
						// The name attribute is chosen by the UI language, with "ru" for Russian
						// cultures and "en" otherwise. A set with no attribute for that language
						// is skipped.
						if (CultureInfo.CurrentUICulture.Name.StartsWith("ru"))
							name = element.Attribute("ru");
						else
							name = element.Attribute("en");

						if (name != null)
						{
							string setName = name.Value;

							name = element.Attribute("codes");
							// A set with no codes attribute is added as an empty set.
							if (name == null)
								sets.Add(new SymbolsSet(setName, string.Empty));
							else
								sets.Add(new SymbolsSet(setName, name.Value));
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Resources.FailedToReadSymbolsSetsFromXml, ex);
			}

			return sets;
		}
	}
}
