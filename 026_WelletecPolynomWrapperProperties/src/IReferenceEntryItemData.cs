using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IReferenceEntryItem persistence class.
/// </summary>
public partial interface IReferenceEntryItemData :
    ILocationableObjectData,
    IAbleToHaveIdData
{
	/// <summary>
	/// Gets or sets entry role.
	/// </summary>
	public IReferenceEntryData Entry { get; set; }
	/// <summary>
	/// Gets or sets entryReference role.
	/// </summary>
	public IReferenceData EntryReference { get; set; }
}
