using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IOpticPropertyValue persistence class.
/// </summary>
public partial interface IOpticPropertyValueData :
    IPropValueData
{
	/// <summary>
	/// Gets or sets ambient attribute.
	/// </summary>
	public double Ambient { get; set; }
	/// <summary>
	/// Gets or sets diffuse attribute.
	/// </summary>
	public double Diffuse { get; set; }
	/// <summary>
	/// Gets or sets emission attribute.
	/// </summary>
	public double Emission { get; set; }
	/// <summary>
	/// Gets or sets shininess attribute.
	/// </summary>
	public double Shininess { get; set; }
	/// <summary>
	/// Gets or sets specularity attribute.
	/// </summary>
	public double Specularity { get; set; }
	/// <summary>
	/// Gets or sets transparency attribute.
	/// </summary>
	public double Transparency { get; set; }
}
