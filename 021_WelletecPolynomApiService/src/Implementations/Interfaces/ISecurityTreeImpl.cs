/*
 * Declares the tree contract for the security tree, exposing the ISecurityTree.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ISecurityTreeImpl : ITreeImpl
	{
		ISecurityTree SecurityTree { get; }
	}
}
