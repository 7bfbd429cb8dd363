using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IOverlappedAppointedConcept persistence class.
/// </summary>
public partial interface IOverlappedAppointedConceptData :
    ICoreObject
{
	/// <summary>
	/// Gets or sets isDisabled attribute.
	/// </summary>
	public bool IsDisabled { get; set; }
	/// <summary>
	/// Gets or sets customizedAppointedConcept role.
	/// </summary>
	public IAppointedConceptData CustomizedAppointedConcept { get; set; }
	/// <summary>
	/// Gets or sets customizedConceptAppointing role.
	/// </summary>
	public IConceptAppointerData CustomizedConceptAppointing { get; set; }
}
