/*
 * Exposes localized message and display texts as static string properties. Each property reads one
 * key from a single, lazily created ResourceManager, in the culture held by Culture. Every
 * property goes through GetString with string.Empty as the fallback, so a key absent from the
 * resources yields an empty string rather than null. Some texts serve as format strings:
 * ScriptEngine passes ScriptsMethod_NotFound and ScriptsMethod_InvocationError to string.Format
 * with the script name as the only argument.
 */
using System.Globalization;
using System.Resources;
#pragma warning disable CS0108, CS1591

namespace Welletec.Reports
{
	/// <summary>
	/// Nothing is ever instantiated; the type itself anchors the resource lookup through
	/// typeof(Resources) in the ResourceManager getter.
	/// </summary>
	public static class Resources
	{
		/// <summary>
		/// Stays null until the ResourceManager getter first runs. There is no lock, so concurrent
		/// first reads can each build a manager, and the last assignment is the one kept.
		/// </summary>
		private static ResourceManager _ResourceManager;

		/// <summary>
		/// When left null, ResourceManager.GetString uses the current UI culture of the calling
		/// thread; setting it forces one culture for every property. Being static, a change affects
		/// all later reads in the process, and being internal, only this assembly can make it.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		public static ResourceManager ResourceManager
		{
			get
			{
				// Built from typeof(Resources), so the manager looks for a resource set whose base
				// name is the full type name, in this type's assembly and its culture satellites.
				// If no usable set can be found, lookups throw MissingManifestResourceException
				// instead of returning the fallback.
				return _ResourceManager ?? (_ResourceManager = new ResourceManager(typeof(Resources)));
			}
		}

		private static string GetString(string resourceKey, string defaultValue = null)
		{
			// ResourceManager.GetString returns null when the key is not found anywhere along the
			// culture fallback chain, and ?? turns that into defaultValue. An empty text stored
			// under the key is returned as is, and a non-string resource under the key throws
			// InvalidOperationException.
			return ResourceManager.GetString(resourceKey, Culture) ?? defaultValue;
		}

		/// <summary>
		/// Each property passes a key literal that must match the resource entry exactly, spelling
		/// included. Renaming a property must therefore leave its literal unchanged, or the text
		/// silently becomes empty.
		/// </summary>
		public static string CompoundFileStructureDamaged
		{
			get
			{
				return GetString("CompoundFileStructureDamaged", string.Empty);
			}
		}
		public static string DocumentationStorageNotFound
		{
			get
			{
				return GetString("DocumentationStorageNotFound", string.Empty);
			}
		}
		public static string DocumentDataNotFound
		{
			get
			{
				return GetString("DocumentDataNotFound", string.Empty);
			}
		}
		public static string ElementDestroyedAndCanNotBeUsed
		{
			get
			{
				return GetString("ElementDestroyedAndCanNotBeUsed", string.Empty);
			}
		}
		public static string ElementIsSystemAndCanNotBeChanged
		{
			get
			{
				return GetString("ElementIsSystemAndCanNotBeChanged", string.Empty);
			}
		}
		/// <summary>
		/// The key is looked up exactly as written here; an entry spelled any other way would not
		/// be found, and this property would return an empty string.
		/// </summary>
		public static string IdetifierCanNotBeEmpty
		{
			get
			{
				return GetString("IdetifierCanNotBeEmpty", string.Empty);
			}
		}
		public static string InheritanceDataNotFound
		{
			get
			{
				return GetString("InheritanceDataNotFound", string.Empty);
			}
		}
		public static string InvalidScriptFunctionArgumentsString
		{
			get
			{
				return GetString("InvalidScriptFunctionArgumentsString", string.Empty);
			}
		}
		public static string PageDataNotFound
		{
			get
			{
				return GetString("PageDataNotFound", string.Empty);
			}
		}
		public static string Reports
		{
			get
			{
				return GetString("Reports", string.Empty);
			}
		}
		public static string ScriptsClass_NotFound
		{
			get
			{
				return GetString("ScriptsClass_NotFound", string.Empty);
			}
		}
		/// <summary>
		/// ScriptEngine.Invoke formats this text with the script name, or an empty string, as the
		/// only argument, so the text may use {0} but no higher placeholder without causing a
		/// FormatException.
		/// </summary>
		public static string ScriptsMethod_InvocationError
		{
			get
			{
				return GetString("ScriptsMethod_InvocationError", string.Empty);
			}
		}
		/// <summary>
		/// ScriptEngine.Invoke reads this when the compiled type has no matching public static
		/// method, formatting it the same way as ScriptsMethod_InvocationError.
		/// </summary>
		public static string ScriptsMethod_NotFound
		{
			get
			{
				return GetString("ScriptsMethod_NotFound", string.Empty);
			}
		}
		public static string ZipFileStructureDamaged
		{
			get
			{
				return GetString("ZipFileStructureDamaged", string.Empty);
			}
		}
		/// <summary>
		/// The keys are independent, so adding a message needs both a new property and a matching
		/// resource entry. A culture that lacks the entry falls back to the neutral resources
		/// before the empty-string default applies.
		/// </summary>
		public static string FailedToReadReportsTemplatesList
		{
			get
			{
				return GetString("FailedToReadReportsTemplatesList", string.Empty);
			}
		}
		public static string FailedToRemoveReportTemplate
		{
			get
			{
				return GetString("FailedToRemoveReportTemplate", string.Empty);
			}
		}
		public static string FailedToLoadReportTemplateDocument
		{
			get
			{
				return GetString("FailedToLoadReportTemplateDocument", string.Empty);
			}
		}
		public static string ReportTemplateAlreadyExistsInLibrary
		{
			get
			{
				return GetString("ReportTemplateAlreadyExistsInLibrary", string.Empty);
			}
		}
		public static string ReportTemplate_NotFound
		{
			get
			{
				return GetString("ReportTemplate_NotFound", string.Empty);
			}
		}
		public static string FailedToAddReportTemplate
		{
			get
			{
				return GetString("FailedToAddReportTemplate", string.Empty);
			}
		}
		public static string FailedToCheckReportTemplateExistence
		{
			get
			{
				return GetString("FailedToCheckReportTemplateExistence", string.Empty);
			}
		}
		public static string ReportTemplateAndDocumentIdentifiersDoNotMatch
		{
			get
			{
				return GetString("ReportTemplateAndDocumentIdentifiersDoNotMatch", string.Empty);
			}
		}
		public static string ReportTemplateWithId_NotFound
		{
			get
			{
				return GetString("ReportTemplateWithId_NotFound", string.Empty);
			}
		}
		public static string FailedToUpdateReportTemplateDocument
		{
			get
			{
				return GetString("FailedToUpdateReportTemplateDocument", string.Empty);
			}
		}
		public static string FailedToReadReportTemplate
		{
			get
			{
				return GetString("FailedToReadReportTemplate", string.Empty);
			}
		}
		/// <summary>
		/// These texts and the ValueType ones below are display labels, not error messages; an
		/// absent key shows as an empty label, not as an exception.
		/// </summary>
		public static string StretchValue_Fill
		{
			get
			{
				return GetString("StretchValue_Fill", string.Empty);
			}
		}
		public static string StretchValue_None
		{
			get
			{
				return GetString("StretchValue_None", string.Empty);
			}
		}
		public static string StretchValue_Uniform
		{
			get
			{
				return GetString("StretchValue_Uniform", string.Empty);
			}
		}
		public static string StretchValue_UniformToFill
		{
			get
			{
				return GetString("StretchValue_UniformToFill", string.Empty);
			}
		}
		public static string ScriptsLibraryBuildFailed
		{
			get
			{
				return GetString("ScriptsLibraryBuildFailed", string.Empty);
			}
		}
		/// <summary>
		/// Nine ValueType_ properties follow, one per key. Each is looked up again on every access,
		/// with no caching beyond what ResourceManager itself keeps.
		/// </summary>
		public static string ValueType_Integer
		{
			get
			{
				return GetString("ValueType_Integer", string.Empty);
			}
		}
		public static string ValueType_Binary
		{
			get
			{
				return GetString("ValueType_Binary", string.Empty);
			}
		}
		public static string ValueType_Double
		{
			get
			{
				return GetString("ValueType_Double", string.Empty);
			}
		}
		public static string ValueType_String
		{
			get
			{
				return GetString("ValueType_String", string.Empty);
			}
		}
		public static string ValueType_Boolean
		{
			get
			{
				return GetString("ValueType_Boolean", string.Empty);
			}
		}
		public static string ValueType_None
		{
			get
			{
				return GetString("ValueType_None", string.Empty);
			}
		}
		public static string ValueType_Constant
		{
			get
			{
				return GetString("ValueType_Constant", string.Empty);
			}
		}
		public static string ValueType_Attribute
		{
			get
			{
				return GetString("ValueType_Attribute", string.Empty);
			}
		}
		public static string ValueType_Function
		{
			get
			{
				return GetString("ValueType_Function", string.Empty);
			}
		}
		public static string PositiveValueRequied
		{
			get
			{
				return GetString("PositiveValueRequied", string.Empty);
			}
		}
		public static string FailedToSetValueToAttribute
		{
			get
			{
				return GetString("FailedToSetValueToAttribute", string.Empty);
			}
		}
		public static string ErrorKompasFileCorrupted
		{
			get
			{
				return GetString("ErrorKompasFileCorrupted", string.Empty);
			}
		}
		public static string KompasDocumentType_Unsupported
		{
			get
			{
				return GetString("KompasDocumentType_Unsupported", string.Empty);
			}
		}
		/// <summary>
		/// This property and the next one read two distinct keys, so each needs its own resource
		/// entry.
		/// </summary>
		public static string FileNotOpenedInKompas
		{
			get
			{
				return GetString("FileNotOpenedInKompas", string.Empty);
			}
		}
		public static string File_NotOpenedInKompas
		{
			get
			{
				return GetString("File_NotOpenedInKompas", string.Empty);
			}
		}
		public static string Library_NotLoaded
		{
			get
			{
				return GetString("Library_NotLoaded", string.Empty);
			}
		}
		public static string File_NotLoaded
		{
			get
			{
				return GetString("File_NotLoaded", string.Empty);
			}
		}
		public static string File_ConvertationResultNotReceived
		{
			get
			{
				return GetString("File_ConvertationResultNotReceived", string.Empty);
			}
		}
		public static string LibraryFunction_NotFound
		{
			get
			{
				return GetString("LibraryFunction_NotFound", string.Empty);
			}
		}
		public static string TheUseOfThisNameIsNotAllowed
		{
			get
			{
				return GetString("TheUseOfThisNameIsNotAllowed", string.Empty);
			}
		}
		public static string ReservedWordsCannotBeUsedAsNames
		{
			get
			{
				return GetString("ReservedWordsCannotBeUsedAsNames", string.Empty);
			}
		}
		public static string RequiedModelElementNameFormatDescription
		{
			get
			{
				return GetString("RequiedModelElementNameFormatDescription", string.Empty);
			}
		}
		public static string FunctionWithNameAlreadyExists
		{
			get
			{
				return GetString("FunctionWithNameAlreadyExists", string.Empty);
			}
		}
		/// <summary>
		/// Properties only return the stored text; the caller fills any placeholders inside it, and
		/// nothing here checks that their count matches the arguments supplied.
		/// </summary>
		public static string CLSIDCanOnlyBeAssignedToStorages
		{
			get
			{
				return GetString("CLSIDCanOnlyBeAssignedToStorages", string.Empty);
			}
		}
		public static string ObjectIsNotDirectoryEntry
		{
			get
			{
				return GetString("ObjectIsNotDirectoryEntry", string.Empty);
			}
		}
		public static string CompoundFileItemNameMustNotContainSymbols
		{
			get
			{
				return GetString("CompoundFileItemNameMustNotContainSymbols", string.Empty);
			}
		}
		public static string CompoundFileItemNameMustBeLess31Symbol
		{
			get
			{
				return GetString("CompoundFileItemNameMustBeLess31Symbol", string.Empty);
			}
		}
		public static string DirectoryEntryContainsReferenceToNotExistingEntry
		{
			get
			{
				return GetString("DirectoryEntryContainsReferenceToNotExistingEntry", string.Empty);
			}
		}
		public static string DirectoryEntryContainsReferenceToInvalidEntry
		{
			get
			{
				return GetString("DirectoryEntryContainsReferenceToInvalidEntry", string.Empty);
			}
		}
		public static string CircularReferenceInDirectoryEntries
		{
			get
			{
				return GetString("CircularReferenceInDirectoryEntries", string.Empty);
			}
		}
		public static string CreationDateCanOnlyBeAssignedToStorages
		{
			get
			{
				return GetString("CreationDateCanOnlyBeAssignedToStorages", string.Empty);
			}
		}
		public static string ModificationDateCanOnlyBeAssignedToStorages
		{
			get
			{
				return GetString("ModificationDateCanOnlyBeAssignedToStorages", string.Empty);
			}
		}
		public static string CompoundFileItemWithNameAlreadyExistsIn
		{
			get
			{
				return GetString("CompoundFileItemWithNameAlreadyExistsIn", string.Empty);
			}
		}
		public static string RemovingRootCompoundFileItemForbidden
		{
			get
			{
				return GetString("RemovingRootCompoundFileItemForbidden", string.Empty);
			}
		}
		public static string StreamContentIsNotCompoundFile
		{
			get
			{
				return GetString("StreamContentIsNotCompoundFile", string.Empty);
			}
		}
		/// <summary>
		/// The numbers in names such as this one or MiniSectorSizeMustBe64Bytes belong only to the
		/// key; the value returned is whatever text the resources hold for that key.
		/// </summary>
		public static string OnlyVersions3And4CompoundFilesSupported
		{
			get
			{
				return GetString("OnlyVersions3And4CompoundFilesSupported", string.Empty);
			}
		}
		public static string UnsupportedByteOrderInCompoundFile
		{
			get
			{
				return GetString("UnsupportedByteOrderInCompoundFile", string.Empty);
			}
		}
		public static string SectorSizeMustBe512InCompoundFileVersion3
		{
			get
			{
				return GetString("SectorSizeMustBe512InCompoundFileVersion3", string.Empty);
			}
		}
		public static string SectorSizeMustBe4096InCompoundFileVersion4
		{
			get
			{
				return GetString("SectorSizeMustBe4096InCompoundFileVersion4", string.Empty);
			}
		}
		public static string MiniSectorSizeMustBe64Bytes
		{
			get
			{
				return GetString("MiniSectorSizeMustBe64Bytes", string.Empty);
			}
		}
		public static string NumberOfDIFATSectorsIsNotAsExpected
		{
			get
			{
				return GetString("NumberOfDIFATSectorsIsNotAsExpected", string.Empty);
			}
		}
		public static string NextSectorIdIsGraterTotalNumberOfSectors
		{
			get
			{
				return GetString("NextSectorIdIsGraterTotalNumberOfSectors", string.Empty);
			}
		}
		public static string CircularReferenceInSectorsChain
		{
			get
			{
				return GetString("CircularReferenceInSectorsChain", string.Empty);
			}
		}
		public static string WrongMiniSectorId
		{
			get
			{
				return GetString("WrongMiniSectorId", string.Empty);
			}
		}
		/// <summary>
		/// Like every other property, this returns string.Empty, never null, when the key is
		/// missing, so callers can concatenate or format the result without a null check.
		/// </summary>
		public static string FailedToSaveFile
		{
			get
			{
				return GetString("FailedToSaveFile", string.Empty);
			}
		}
		/// <summary>
		/// These last texts follow the same lookup. Their language depends on Culture at the time
		/// of each read, not on its value when the class was first used.
		/// </summary>
		public static string LoodsmanDatabaseNameIsEmpty
		{
			get
			{
				return GetString("LoodsmanDatabaseNameIsEmpty", string.Empty);
			}
		}
		public static string VerticalServerAddressIsEmpty
		{
			get
			{
				return GetString("VerticalServerAddressIsEmpty", string.Empty);
			}
		}
		public static string VerticalServerIsUnavailable
		{
			get
			{
				return GetString("VerticalServerIsUnavailable", string.Empty);
			}
		}
		public static string ImageNotLoaded
		{
			get
			{
				return GetString("ImageNotLoaded", string.Empty);
			}
		}
		public static string KompasVerticalPluginNotConnected
		{
			get
			{
				return GetString("KompasVerticalPluginNotConnected", string.Empty);
			}
		}
		public static string KompasApplicationNotInstalled
		{
			get
			{
				return GetString("KompasApplicationNotInstalled", string.Empty);
			}
		}
		public static string FailedToSaveTemporaryFile
		{
			get
			{
				return GetString("FailedToSaveTemporaryFile", string.Empty);
			}
		}
	}
}
