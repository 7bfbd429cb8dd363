/*
 * Declares the link record between one reference entry and one reference, with both ends as
 * settable properties and its own id and data record. IReference and IReferenceEntry each list
 * these records in their ReferenceEntryItemData collections and reach the other side through them.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IReferenceEntryItem : Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, IModelObject
    {
        Welletec.Polynom.Wrapper.Properties.IReferenceEntryItemData Data { get; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntry Entry { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference EntryReference { get; set; }
    }
}
