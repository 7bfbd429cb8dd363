/*
 * Declares the tree contract for the property definition classification tree, exposing the
 * IPropDefClassificationTree.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IPropDefClassificationTreeImpl : ITreeImpl
	{
		IPropDefClassificationTree PropDefClassificationTree { get; }
	}
}
