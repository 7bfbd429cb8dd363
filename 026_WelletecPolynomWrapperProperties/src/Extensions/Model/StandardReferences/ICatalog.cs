/*
 * Declares a catalog inside a standard reference. A catalog holds a tree of groups whose top level
 * is RootNodes, creates new groups under itself, and can be copied into another reference. It
 * combines many capability interfaces, such as naming, security, deletion with preparation,
 * formula and concept appointing, and table settings, so a catalog can be passed wherever any of
 * those roles is expected.
 */
using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    /// <summary>
    /// IReferenceEntry is among the bases, so a catalog can appear in IReference.Entries; IGroup
    /// shares that base.
    /// </summary>
    public interface ICatalog : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IOwnerScope, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupOwner, IInNeedToCompleteCreate, IDeleteableWithPreparing, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer, IReferenceEntry, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.ICatalogWithSecurity, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiCatalog, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseCatalog, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureItemWithSecurity, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.IStructureItemWithTableSettings, Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds.IAbleToHaveClassId, IDeleteable, Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, IStructureItem, IGroupOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveIcon
    {
        Welletec.Polynom.Wrapper.Properties.ICatalogData Data { get; }
        // Root nodes are typed as IMultiGroup, a base of IGroup; the registry's
        // FetchReferenceCatalogNodeChildNodes takes the same type.
        Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiGroup> RootNodes { get; }
        // Returns the new catalog made in copyOfTheReference under catalogName. options selects
        // what the copy includes and checkProtectionCallback is handed to protection checks, the
        // same pair IReference.Copy takes.
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog CopyTo(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IReference copyOfTheReference, string catalogName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.ClassificationCopyingOptions options, Welletec.Polynom.Wrapper.Common.Extensions.Model.ICheckProtectionCallback checkProtectionCallback);
        // This overload takes no id; the Guid overload below lets the caller fix the new group's
        // id.
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateGroup(string name);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateGroup(Guid id, string name);
    }
}
