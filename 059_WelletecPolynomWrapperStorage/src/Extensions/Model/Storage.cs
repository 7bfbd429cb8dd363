/*
 * Wraps the single StorageData settings object as a model object. Most properties forward to the
 * data object, and several are plain aliases for others under API names. Server, port, database,
 * DBMS type, creation date and version are read-only and come from the object space's driver and
 * storage info on every read. Write rights and permission clearing go through the access control
 * manager, and data patches and the similar characters table come from the registry. Engine member
 * change events are turned into PropertyChanged for the settings that can be written.
 */
using System;
using System.IO;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using JetBrains.Annotations;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model
{
	/// <summary>
	/// Options for <see cref="Storage"/>.
	/// </summary>
	[ModelWrapper(typeof(StorageData))]
	[PublicAPI]
	public class Storage : ModelObject, IStorage
	{
		#region Fields

		/// <summary>
		/// Kept as IStorageModelRegistry to reach SimilarCharactersTable and AllDataPatches.
		/// </summary>
		private readonly IStorageModelRegistry _registry;

		/// <summary>
		/// The target of SetWriteRight and ClearAllPermissions; the storage data object is the
		/// secured object.
		/// </summary>
		private readonly Engine.Core.Interfaces.IAccessControlManager _accessControlManager;

		#endregion

		#region Constructor

		public Storage(IStorageData data, IStorageModelRegistry registry, Engine.Core.Interfaces.IAccessControlManager accessControlManager, ISubscriptionsManager subscriptionsManager)
			: base(data, subscriptionsManager, registry)
		{
			// Keeps the data typed as IStorageData in this class's own Data property, which the
			// properties below use in place of the base member.
			Data = data;
			_registry = registry;
			_accessControlManager = accessControlManager;
		}

		#endregion

		#region Properties

		public IStorageData Data { get; }

		public CanDoEnum CanCreateClassificationItemDuplicate
		{
			get => Data.CanCreateClassificationItemDuplicate;
			set => Data.CanCreateClassificationItemDuplicate = value;
		}

		public CanDoEnum CanCreatePropertyDefinitionDuplicate
		{
			get => Data.CanCreatePropertyDefinitionDuplicate;
			set => Data.CanCreatePropertyDefinitionDuplicate = value;
		}

		public CanDoEnum DoAutoCreatePart
		{
			get => Data.DoAutoCreatePart;
			set => Data.DoAutoCreatePart = value;
		}

		public bool DoRecalculateDoubleAfterMeasureUnitChanged
		{
			get => Data.DoRecalculateDoubleAfterMeasureUnitChanged;
			set => Data.DoRecalculateDoubleAfterMeasureUnitChanged = value;
		}

		public string ProductModelLibrary
		{
			get => Data.ProductModelLibrary;
			set
			{
				// The early return compares the incoming text as given, before it is expanded
				// below.
				if (Data.ProductModelLibrary == value)
				{
					return;
				}

				if (!string.IsNullOrEmpty(value))
				{
					// Path.GetFullPath resolves a relative path against the process's current
					// directory, so "lib" becomes "<current dir>\lib". Null and empty values are
					// stored unchanged.
					value = Path.GetFullPath(value);
				}

				Data.ProductModelLibrary = value;
			}
		}

		/// <summary>
		/// The component library of the API is the product model library.
		/// </summary>
		public string ComponentLibrary
		{
			get => ProductModelLibrary;
			// Goes through ProductModelLibrary's setter, so it gets the same path expansion and
			// skip-if-equal check.
			set => ProductModelLibrary = value;
		}

		public CanDoEnum AllowDuplicateNames
		{
			// Aliases such as this one share storage with the property they forward to, so a
			// change under either name is raised only under the underlying member's name.
			get => CanCreateClassificationItemDuplicate;
			set => CanCreateClassificationItemDuplicate = value;
		}

		public CanDoEnum AllowPropertyDefinitionDuplicateNames
		{
			get => CanCreatePropertyDefinitionDuplicate;
			set => CanCreatePropertyDefinitionDuplicate = value;
		}

		public bool RecalculateDoubleAfterMeasureUnitChanged
		{
			get => DoRecalculateDoubleAfterMeasureUnitChanged;
			set => DoRecalculateDoubleAfterMeasureUnitChanged = value;
		}

		/// <summary>
		/// Where the storage lives, from the driver of its object space.
		/// </summary>
		public string Server => Data.ObjectManager.ObjectSpace().Driver.DataSource;

		/// <summary>
		/// Each of these read-only values resolves the object space again on every read; nothing is
		/// cached.
		/// </summary>
		public int Port => Data.ObjectManager.ObjectSpace().Driver.Port;

		public string Database => Data.ObjectManager.ObjectSpace().Driver.InitialCatalog;

		public string DbmsType => Data.ObjectManager.ObjectSpace().Driver.ProviderType.ToString();

		/// <summary>
		/// The registry reads the singleton table data and wraps it through the factory on every
		/// access.
		/// </summary>
		public SimilarCharacters.ISimilarCharactersTable SimilarCharactersTable => _registry.SimilarCharactersTable;

		public string ElementFactoryConnectionSettings
		{
			get => Data.ElementFactoryConnectionSettings;
			set
			{
				// An unchanged value is not written to the data object.
				if (Data.ElementFactoryConnectionSettings == value)
				{
					return;
				}

				Data.ElementFactoryConnectionSettings = value;
			}
		}

		public DateTime DateOfCreation => Data.ObjectManager.ObjectSpace().StorageInfo.DateOfCreation;

		public string Version => Data.ObjectManager.ObjectSpace().StorageInfo.Version.ToString();

		#endregion

		#region Methods

		public void SetWriteRight(ISecurityAccessSubject subject, bool writeRight)
		{
			// The second constructor argument carries writeRight, and the first and third are
			// fixed; the right is set for the subject on the storage data object.
			Engine.Concurrency.Package.Right right = new Engine.Concurrency.Package.Right(true, writeRight, false);
			_accessControlManager.SetRight(subject, Data, right);
		}

		public void ClearAllPermissions()
		{
			// Removes every right attached to the storage data object, not only those made by
			// SetWriteRight.
			_accessControlManager.RemoveAllRights(Data);
		}

		#endregion

		public IModelCollection<IDataPatch> AllDataPatches => _registry.AllDataPatches;

		/// <summary>
		/// Only the six stored settings have cases; the derived read-only values and the aliases
		/// raise nothing here.
		/// </summary>
		protected override void ProcessMemberChangedEvent(string memberName)
		{
			base.ProcessMemberChangedEvent(memberName);

			switch (memberName)
			{
				case "CanCreateClassificationItemDuplicate":
					OnPropertyChanged("CanCreateClassificationItemDuplicate");
					break;
				case "CanCreatePropertyDefinitionDuplicate":
					OnPropertyChanged("CanCreatePropertyDefinitionDuplicate");
					break;
				case "DoAutoCreatePart":
					OnPropertyChanged("DoAutoCreatePart");
					break;
				case "DoRecalculateDoubleAfterMeasureUnitChanged":
					OnPropertyChanged("DoRecalculateDoubleAfterMeasureUnitChanged");
					break;
				case "ProductModelLibrary":
					OnPropertyChanged("ProductModelLibrary");
					break;
				case "ElementFactoryConnectionSettings":
					OnPropertyChanged("ElementFactoryConnectionSettings");
					break;
			}
		}

		public Guid Id
		{
			get => Data.Id;
			set => Data.Id = value;
		}
	}
}
