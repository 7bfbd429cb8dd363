/*
 * Extends IObjectImpl with read-only access to an ITreeNode instance.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

// ReSharper disable CheckNamespace

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface ITreeNodeImpl:
        IObjectImpl
	{
		ITreeNode TreeNode { get; }
	}
}
