/*
 * Wraps one stored pair that maps a source character to a similar character. The data object
 * stores each symbol as a string, and this wrapper exposes each one as a char. Before writing,
 * each setter checks the registry's similar characters table and throws if the character clashes
 * with an existing entry. Both check methods either throw or return true, so a setter writes
 * whenever no exception is raised. Engine member change events are forwarded as PropertyChanged
 * under the same property names.
 */
using System;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using JetBrains.Annotations;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters
{
	/// <summary>
	/// Соответствия символов.
	/// </summary>
	[ModelWrapper(typeof(SimilarCharactersData))]
	[PublicAPI]
	public class SimilarCharacters : ModelObject, ISimilarCharacters
	{
		#region Constructors

		/// <summary>
		/// The registry is also kept as IStorageModelRegistry, because the setters need its
		/// SimilarCharactersTable, which the base registry type does not provide.
		/// </summary>
		public SimilarCharacters(ISimilarCharactersData data, IStorageModelRegistry registry, ISubscriptionsManager subscriptionsManager)
			: base(data, subscriptionsManager, registry)
		{
			_registry = registry;
		}

		#endregion

		#region Fields

		private readonly IStorageModelRegistry _registry;

		#endregion

		#region Properties

		public ISimilarCharactersData Data => (ISimilarCharactersData)base.Data;

		public char SourceSymbol
		{
			// Returns the first character of the stored string; an empty or null string throws
			// here. Both this setter and CreateSimilarCharacters store single-character strings.
			get => Data.SourceSymbol[0];
			set
			{
				// A clash throws from inside the check, so a rejected value never reaches the data
				// object.
				if (CanAddSourceSymbol(value))
				{
					Data.SourceSymbol = value.ToString();
				}
			}
		}

		public char SimilarSymbol
		{
			// Reads the first character, just as SourceSymbol does.
			get => Data.SimilarSymbol[0];
			set
			{
				if (CanAddSimilarSymbol(value))
				{
					Data.SimilarSymbol = value.ToString();
				}
			}
		}

		#endregion

		#region Methods

		public void Delete()
		{
			Data.PrivateDelete();
		}

		#endregion

		#region Other methods

		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			switch (memberName)
			{
				case "SourceSymbol":
					OnPropertyChanged("SourceSymbol");
					break;
				case "SimilarSymbol":
					OnPropertyChanged("SimilarSymbol");
					break;
			}
		}

		/// <summary>
		/// A source symbol may appear nowhere in the table, whether as a key or as a value. For
		/// example, with 'a'→'b' stored, setting 'a' throws the source-exists message, setting 'b'
		/// throws the similar-exists message, and 'c' passes.
		/// </summary>
		private bool CanAddSourceSymbol(char value)
		{
			ISimilarCharactersTable similarCharactersTable = _registry.SimilarCharactersTable;

			if (similarCharactersTable.Values.ContainsKey(value))
			{
				throw new Exception(String.Format(StorageStringExceptionResources.SimilarCharactersExistSourceSymbolException, value));
			}

			if (similarCharactersTable.Values.Values.Any(item => item == value))
			{
				throw new Exception(String.Format(StorageStringExceptionResources.SimilarCharactersExistSimilarSymbolException, value));
			}

			return true;
		}

		/// <summary>
		/// Checks only the keys: a similar symbol may not already be a source symbol, but several
		/// pairs may share one similar symbol. With 'a'→'b' stored, setting 'a' throws and setting
		/// 'b' passes.
		/// </summary>
		private bool CanAddSimilarSymbol(char value)
		{
			ISimilarCharactersTable similarCharactersTable = _registry.SimilarCharactersTable;

			if (similarCharactersTable.Values.ContainsKey(value))
			{
				throw new Exception(String.Format(StorageStringExceptionResources.SimilarCharactersExistSourceSymbolException, value));
			}

			return true;
		}
		#endregion
	}
}
