using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

/// <summary>
/// The favorites folder and stored conditions are referenced as identifiable objects, so only their
/// identity is part of this contract. Implementations other than UserOptions are written with only
/// these members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.Security.UserOptions))]
public interface IUserOptions : IAccessControlObject
{
	/// <summary>
	/// Whether to display only applicable entity types
	/// </summary>
	bool ViewApplicableOnly { get; set; }

	/// <summary>
	/// Whether to activate automatic saving of objects
	/// </summary>
	bool ObjectsAutoSave { get; set; }

	/// <summary>
	/// Folder of user favorites
	/// </summary>
	IIdentifiableObject FavoritesCatalog { get; set; }
	
	/// <summary>
	/// Saved criteria for the user
	/// </summary>
	List<IIdentifiableObject> StoredConditions { get; set; }

	/// <summary>
	/// Additional user options
	/// </summary>
	IAdditionalUserOptions AdditionalUserOptions { get; set; }
}
