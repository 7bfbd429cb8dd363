/*
 * Declares the tree contract for the scope tree, exposing the IScopeTree.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IScopeTreeImpl : ITreeImpl
	{
		IScopeTree ScopeTree { get; }
	}
}
