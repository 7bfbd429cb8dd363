using System;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IReferenceRight persistence class.
/// </summary>
public partial interface IReferenceRightData :
    ICoreObject
{
	/// <summary>
	/// Gets or sets bigHash attribute.
	/// </summary>
	public Guid BigHash { get; set; }
	/// <summary>
	/// Gets or sets hash attribute.
	/// </summary>
	public int Hash { get; set; }
	/// <summary>
	/// Gets or sets security role.
	/// </summary>
	public IReferenceSecurityData Security { get; set; }
	/// <summary>
	/// Gets or sets subject role.
	/// </summary>
	public IRoleData Subject { get; set; }
}
