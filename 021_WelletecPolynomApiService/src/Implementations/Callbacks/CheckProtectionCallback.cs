/*
 * Decides whether a model object may be accessed, using the protection owner byte read from it.
 * Objects that are neither group property owners nor viewpoints pass without a check. For the
 * rest, an answer already held in ObjectManager is used when there is one. Otherwise a callback
 * event naming the protection owner and the object is queued, and access is granted and recorded
 * as granted.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Callbacks;

using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

internal class CheckProtectionCallback : ICheckProtectionCallback
{
    public CheckProtectionCallback(ObjectManager objectManager)
    {
        ObjectManager = objectManager;
    }

    public ObjectManager ObjectManager { get; }

    public bool CheckAccess(IModelObject owner)
    {
        if (owner is not (IGroupPropertyOwner or IViewpoint))
        {
            return true;
        }
        
        // An object that is checked but yields no protection value is denied.
        if (!((IPropertyOwner)owner).TryGetProtection(out byte protectionOwner))
        {
            return false;
        }

        if (ObjectManager.TryCheckAccess(protectionOwner, out var result))
        {
            return result;
        }

        // The callback parameter string joins the callback name, the protection owner and the
        // object's full API identifier, with the delimiter between each.
        var param = $"{Meta.CheckAcessCallbackName}{Meta.CallbackParametersDelimiter}{protectionOwner}{Meta.CallbackParametersDelimiter}{ObjectManager.ObjectIdMapper.ToFullMdmApiObjectIdentifier(owner.Identifier)}";
        ObjectManager.EnqueueCallbackEvent(new CallbackApiEvent(ApiObjectIdentifier.NewIdentifier(), param));
        // Access is stored as true for this protection owner, and access is granted at once rather
        // than waiting on the queued event.
        ObjectManager.SetAccess(protectionOwner, true);
        return true;
    }
}
