/*
 * Declares an entry that can be attached to references. It carries an IsEntry switch and a
 * DerivedReference, and links to references through IReferenceEntryItem records handled by an
 * ensure, get and remove trio keyed by the reference. ICatalog and IGroup both implement it, so
 * catalogs and groups can act as entries.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IReferenceEntry : IModelObject, Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName
    {
        Welletec.Polynom.Wrapper.Properties.IReferenceEntryData Data { get; }
        /// <summary>
        /// The settable IsEntry flag matches the get, set and subscribe methods of
        /// IReferenceEntryBehavior, which the standard-references factory builds for an entry.
        /// </summary>
        bool IsEntry { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference DerivedReference { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference> EntryReference { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntryItem> ReferenceEntryItemData { get; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntryItem EnsureRoleEntryReference(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference obj);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReferenceEntryItem GetRoleEntryReference(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference obj);
        bool RemoveRoleEntryReference(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference obj);
    }
}
