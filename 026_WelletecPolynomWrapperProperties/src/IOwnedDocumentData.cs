using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IOwnedDocument persistence class.
/// </summary>
public partial interface IOwnedDocumentData :
    ICoreObject
{
	/// <summary>
	/// Gets or sets document role.
	/// </summary>
	public IDocumentData Document { get; set; }
	/// <summary>
	/// Gets or sets documentOwner role.
	/// </summary>
	public IDocumentOwnerData DocumentOwner { get; set; }
}
