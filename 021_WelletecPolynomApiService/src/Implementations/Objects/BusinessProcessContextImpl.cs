/*
 * Abstract base for business process context objects: each subclass supplies the concrete meta,
 * and this layer keeps the wrapped IBusinessProcessContext under a typed property, adding no
 * readable or writable members of its own.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class BusinessProcessContextImpl : ModelObjectImpl, IBusinessProcessContextImpl
{
    internal BusinessProcessContextImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, IBusinessProcessContext fullMdmBusinessProcessContext)
        : base(objectManager, apiObjectMeta, fullMdmBusinessProcessContext, true)
    {
        BusinessProcessContext = fullMdmBusinessProcessContext;
    }

    public IBusinessProcessContext BusinessProcessContext { get; }

    /// <summary>
    /// Only the base can accept a write here; any index it rejects returns false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        return false;
    }
}
