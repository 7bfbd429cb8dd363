/*
 * Wraps a property-definition classification tree from the FullMdm wrapper for the API and keeps
 * it under its specific type, next to what TreeImpl receives. The only override sends value writes
 * to TreeImpl and returns its answer unchanged, so all other behaviour comes from the base class.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class PropDefClassificationTreeImpl : TreeImpl, IPropDefClassificationTreeImpl
	{
		internal PropDefClassificationTreeImpl(ObjectManager objectManager, IPropDefClassificationTree fullMdmPropDefClassificationTree)
			: base(objectManager, Meta.PropDefClassificationTree, fullMdmPropDefClassificationTree)
		{
			PropDefClassificationTree = fullMdmPropDefClassificationTree;
		}

		public IPropDefClassificationTree PropDefClassificationTree { get; }

		protected override bool SetValue(byte index, object? value)
		{
			if (base.SetValue(index, value))
				return true;
			return false;
		}
	}
}
