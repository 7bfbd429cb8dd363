/*
 * Per-user settings: applicable-only view and auto-save flags, a favorites catalog reference,
 * stored condition references and extra options.
 */
namespace Welletec.Polynom.Web.Api.Data.Security
{
	using Base;

	using System.Collections.Generic;

	public class UserOptions : IdentifiableObject
	{
		public bool ViewApplicableOnly { get; set; }
		public bool ObjectsAutoSave { get; set; }
		public IdentifiableObject FavoritesCatalog { get; set; }
		public IEnumerable<IdentifiableObject> StoredConditions { get; set; }
		public AdditionalUserOptions AdditionalUserOptions { get; set; }
	}
}
