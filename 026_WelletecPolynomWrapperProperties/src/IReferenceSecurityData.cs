using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IReferenceSecurity persistence class.
/// </summary>
public partial interface IReferenceSecurityData :
    ICoreObject
{
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IReferenceRightData> Rights { get; }
	/// <summary>
	/// Gets or sets standardReference role.
	/// </summary>
	public IReferenceData StandardReference { get; set; }
}
