using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <inheritdoc/>
	public partial interface IAppointedConceptData:  ICoreObject
    {
    }
}
