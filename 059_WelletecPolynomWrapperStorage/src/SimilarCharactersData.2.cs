/*
 * Stores one pair of a source symbol and a similar symbol as strings in the engine's object model.
 * The SimilarCharacters wrapper turns these strings into chars and checks for clashes before it
 * writes. Both properties go through attribute descriptors taken by position 0 and 1 from the
 * runtime class's AllMembers, so that member order must not change. The three protected
 * constructors pass their arguments on to CoreObject unchanged, and instances are created by the
 * object manager.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using JetBrains.Annotations;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>
	/// Соответствия символов.
	/// </summary>
	[PublicAPI]
	public class SimilarCharactersData : CoreObject, ISimilarCharactersData
	{
		#region Constructors and Destructors

		/// <summary>
		/// The shortest overload leaves the identifier, storage type and state to CoreObject's
		/// defaults.
		/// </summary>
		protected SimilarCharactersData(ICoreObjectManager objectManager, IRunTimeClass cls) : base(objectManager, cls)
		{
		}

		protected SimilarCharactersData(ICoreObjectManager objectManager, IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier) : base(objectManager, cls, identifier)
		{
		}

		protected SimilarCharactersData(ICoreObjectManager objectManager, IRunTimeClass cls, Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier identifier, CoreObjectStorageType storageType, ObjectState state) : base(objectManager, cls, identifier, storageType, state)
		{
		}

		#endregion

		#region Methods

		public void Delete()
		{
			// Removal is left wholly to the inherited PrivateDelete.
			PrivateDelete();
		}

		public static IRunTimeClass RunTimeClass()
		{
			// Looked up again on every call, and both attribute properties call this on each
			// access.
			return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SimilarCharactersData));
		}

		#endregion

		#region Properties

		/// <summary>
		/// Исходный символ.
		/// </summary>
		public static IRunTimeAttribute AttributeSourceSymbol => RunTimeClass().AllMembers[0];

		/// <summary>
		/// Похожий символ.
		/// </summary>
		public static IRunTimeAttribute AttributeSimilarSymbol => RunTimeClass().AllMembers[1];

		#endregion

		#region Other Properties

		public String SourceSymbol
		{
			// Returns the raw string; this class does not check its length, and the wrapper reads
			// its first character.
			get => (string)GetMemberValue(AttributeSourceSymbol);
			set => SetMemberValue(AttributeSourceSymbol, value);
		}

		public String SimilarSymbol
		{
			// Written as a string, and CreateSimilarCharacters supplies a single character
			// converted with ToString.
			get => (string)GetMemberValue(AttributeSimilarSymbol);
			set => SetMemberValue(AttributeSimilarSymbol, value);
		}

		#endregion
	}
}
