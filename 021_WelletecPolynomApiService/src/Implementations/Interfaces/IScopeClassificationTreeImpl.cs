/*
 * Specializes the classification tree contract for scope classification and exposes the
 * IScopeClassificationTree.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IScopeClassificationTreeImpl : IClassificationTreeImpl
	{
		IScopeClassificationTree ScopeClassificationTree { get; }
	}
}
