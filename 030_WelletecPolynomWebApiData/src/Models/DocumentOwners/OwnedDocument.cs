/*
 * Data model linking a document to the object that owns it, adding the owner and an inheritance
 * flag to the classification access-right fields it extends.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners;
using Welletec.Polynom.Web.Api.Data.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
namespace Welletec.Polynom.Web.Api.Data.Models.DocumentOwners;

public class OwnedDocument : ClassificationAccessRight, IOwnedDocument
{
	/// <summary>
	/// Hides the base DefaultObject; every read builds a new, separate instance, so callers can
	/// change the result without affecting other callers.
	/// </summary>
	public new static IOwnedDocument DefaultObject => new OwnedDocument();

	/// <summary>
	/// Starts null despite its non-nullable type, so the creator must assign it before anything
	/// reads it.
	/// </summary>
	public IDocument Document { get; set; } = null!;

	public INamedObject DocumentOwner { get; set; } = null!;

	/// <summary>
	/// Stays false unless set, so a new object reads as not inherited.
	/// </summary>
	public bool IsInherited { get; set; }
}
