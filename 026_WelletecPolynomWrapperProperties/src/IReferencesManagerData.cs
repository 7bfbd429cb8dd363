using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties;

/// <summary>
/// This interface represents object mapped to IReferencesManager persistence class.
/// </summary>
public partial interface IReferencesManagerData :
    ICoreObject
{
	/// <summary>
	/// Gets role collection.
	/// </summary>
	public ICoreObjectWrapperCollection<IReferenceData> Instances { get; }
}
