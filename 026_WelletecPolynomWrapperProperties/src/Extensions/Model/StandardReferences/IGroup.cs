/*
 * Declares a group node in a catalog's tree. A group sits either under a catalog or under another
 * group, holds child groups and elements, and can create both. It can carry an element factory and
 * be moved to another catalog. It also offers recursive methods for group changes and for
 * inherited table settings.
 */
using System;
using System.Runtime.InteropServices;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    public interface IGroup : Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.ILinkScope, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IOwnerScope, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroup, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer, IReferenceEntry, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IGroupWithSecurity, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider.ILocateableApiObject, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocumentOwner, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability.IApplicableApiObject, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.IMultiGroup, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveIcon, Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds.IAbleToHaveClassId, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security.IStructureItemWithSecurity, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.IStructureItemWithTableSettings, IDeleteable, IInNeedToCompleteCreate, IStructureItem, IDeleteableWithPreparing, IGroupOwner
    {
        Welletec.Polynom.Wrapper.Properties.IGroupData Data { get; }
        // Both parent links are settable; the registry's CreateGroup overloads likewise take
        // either a catalog or a parent group.
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog ParentCatalog { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup ParentGroup { get; set; }
        // Child groups are typed as IGroup here, while ICatalog.RootNodes uses IMultiGroup.
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup> ChildNodes { get; }
        IModelCollection<Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement> Elements { get; }
        // Settable flag beside the read-only ElementFactory; CreateElementFactory returns a new
        // factory.
        bool HasElementFactory { get; set; }
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactory ElementFactory { get; }
        void Init(string name);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateGroup(Guid id, string name);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IGroup CreateGroup(string name);
        // protection is a raw byte passed to the new element; the registry's CreateElement
        // overloads take the same byte.
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement CreateElement(Guid id, string name, byte protection);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.IElement CreateElement(string name, byte protection);
        Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories.IElementFactory CreateElementFactory();
        // Returns bool, so a destination catalog can be tested before MoveTo, which also reports
        // its outcome as a bool.
        bool CanMoveTo(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog destinationCatalog);
        bool MoveTo(Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.ICatalog destinationCatalog);
        void OnGroupChangedRecursive();
        // forceRecursive defaults to false when omitted; the inheritable settings object is the
        // first argument.
        void OnGroupTableSettingsChangedRecursive(Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.Table.IInheritableTableSettings inheritableTableSettings, bool forceRecursive = false);
    }
}
