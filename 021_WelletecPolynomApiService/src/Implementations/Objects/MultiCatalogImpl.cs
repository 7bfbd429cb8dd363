/*
 * Adapts a wrapped MultiCatalog model object to the service's index-based protocol, routing
 * operations, member collections, property reads and writes and change notifications to the
 * matching member of that object. Each override calls its BaseCatalogImpl counterpart first and
 * checks its own metadata entries only when the base did not handle the request. When nothing
 * matches it returns false, so the caller knows the request was not handled. Model objects are
 * turned into API data through ObjectManager before they leave this class, while plain values such
 * as strings and booleans are returned as they are.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using static Welletec.Polynom.Api.Service.Internal.Extensions;


namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    // <summary>
    // Base implementation class for object MultiCatalog.
    // </summary>
    internal abstract class MultiCatalogImpl : BaseCatalogImpl, IMultiCatalogImpl
    {
        /// <summary>
        /// The same wrapped instance goes to the base constructor and into MultiCatalog, so the
        /// base logic and this class act on one object.
        /// </summary>
        internal MultiCatalogImpl(ObjectManager objectManager, Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, IMultiCatalog fullMdmMultiCatalog)
            : base(objectManager, apiObjectMeta, fullMdmMultiCatalog)
        {
            MultiCatalog = fullMdmMultiCatalog;
        }
        #region Object properties
        /// <summary>
        /// Assigned only by the constructor in this class; every interface view below and every
        /// dispatch branch reads through it.
        /// </summary>
        public IMultiCatalog MultiCatalog { get; private set; }
        #endregion

        #region IAbleToHaveClassIdImpl
        /// <summary>
        /// Each interface view returns the MultiCatalog instance itself rather than a separate
        /// object, so reading through any view reaches the same wrapped object.
        /// </summary>
        public Welletec.Polynom.Api.IAbleToHaveClassId AbleToHaveClassId { get { return MultiCatalog; } }
        #endregion

        #region ICatalogWithSecurityImpl
        public Welletec.Polynom.Api.ICatalogWithSecurity CatalogWithSecurity { get { return MultiCatalog; } }
        #endregion

        #region IConceptAppointerImpl
        public Welletec.Polynom.Api.IConceptAppointer ConceptAppointer { get { return MultiCatalog; } }
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer ModelConceptAppointer { get; private set; }
        #endregion

        #region IFormulaAppointerImpl
        public Welletec.Polynom.Api.IFormulaAppointer FormulaAppointer { get { return MultiCatalog; } }
        /// <summary>
        /// Not cached: each read calls GetWrapper on MultiCatalog again.
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer ModelFormulaAppointer => MultiCatalog.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer>();
        #endregion

        #region IReferenceEntryImpl
        public Welletec.Polynom.Api.IReferenceEntry ReferenceEntry { get { return MultiCatalog; } }
        #endregion

        #region IStructureItemWithSecurityImpl
        public Welletec.Polynom.Api.IStructureItemWithSecurity StructureItemWithSecurity { get { return MultiCatalog; } }
        #endregion

        #region IStructureItemWithTableSettingsImpl
        public Welletec.Polynom.Api.IStructureItemWithTableSettings StructureItemWithTableSettings { get { return MultiCatalog; } }
        #endregion

        #region Object methods
        /// <summary>
        /// Tests the operation index against each metadata entry in turn and runs the first branch
        /// that matches. Parameters are read by position from operationImpl, and the branch returns
        /// what ReturnResult or ReturnVoid reports.
        /// </summary>
        public override bool ExecuteOperation(Welletec.Polynom.Api.Service.Implementations.Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base operations take precedence; an index the base handles never reaches the checks
            // below.
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser.Match(index))
            {
                // Parameter 0 is read as a UserImpl; with userImpl?.User a missing user is passed
                // on to the model as null rather than stopping the call here.
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
                userImpl.EnsureValidOrNull(nameof(userImpl));
                // The returned table settings go through GetApiObjectData, so the caller gets API
                // object data and not the model object.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiCatalog.GetTableSettingsForUser(userImpl?.User)));
            }
            // Same argument handling as the Get branch above; only the model method differs.
            if (Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser.Match(index))
            {
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
                userImpl.EnsureValidOrNull(nameof(userImpl));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiCatalog.CreateTableSettingsForUser(userImpl?.User)));
            }

            if (Meta.IntfFormulaAppointer.EvaluateFormulasAsync.Match(index))
            {
                // The value from EvaluateFormulasAsync goes through GetData rather than
                // GetApiObjectData and is not awaited in this method.
                return operationImpl.ReturnResult(ObjectManager.GetData(MultiCatalog.EvaluateFormulasAsync()));
            }

            if (Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
            {
                // The concept argument is parameter 0, and a null ConceptImpl becomes a null
                // Concept through the null-conditional access.
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiCatalog.AddAppointedConcept(conceptImpl?.Concept)));
            }
            if (Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
                // The result of RemoveAppointedConcept is returned as it is, with no ObjectManager
                // conversion, unlike the Add branch.
                return operationImpl.ReturnResult(MultiCatalog.RemoveAppointedConcept(conceptImpl?.Concept));
            }
            if (Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
            {
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
                // Same argument handling as RemoveAppointedConcept; the result is again returned
                // without conversion.
                return operationImpl.ReturnResult(MultiCatalog.RemoveConceptAndItsOwnRealizations(conceptImpl?.Concept));
            }

            if (Meta.IntfAbleToHaveClassId.RecalculateUniqueIdForInheritors.Match(index))
            {
                // The model method returns nothing, so completion is reported through ReturnVoid.
                MultiCatalog.RecalculateUniqueIdForInheritors();
                return operationImpl.ReturnVoid();
            }

            if (Meta.IntfAbleToHaveClassId.GetEffectiveClassId.Match(index))
            {
                // The effective class id is returned directly, without ObjectManager conversion.
                return operationImpl.ReturnResult(MultiCatalog.GetEffectiveClassId());
            }

            if (Meta.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula.Match(index))
            {
                // Parameter 0 is an interface type that may be null, and it is validated only when
                // present. A null qualifier becomes default(IFormulaTargetQualifier), which is
                // null for an interface. The formula is parameter 1.
                var formulaTargetQualifierImpl = operationImpl.GetParamImpl<IFormulaTargetQualifierImpl?>(0);
                if (formulaTargetQualifierImpl != null)
                {
                    formulaTargetQualifierImpl.EnsureValidOrNull(nameof(formulaTargetQualifierImpl));
                }
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
                formulaImpl.EnsureValidOrNull(nameof(formulaImpl));
                // Only the created appointed formula goes through GetApiObjectData; the arguments
                // are the unwrapped model objects.
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiCatalog.AddAppointedFormula(formulaTargetQualifierImpl != null ? formulaTargetQualifierImpl.FormulaTargetQualifier: default(IFormulaTargetQualifier), formulaImpl?.Formula)));
            }
            // Takes its arguments exactly as the Add branch does, but returns the model's answer
            // without conversion.
            if (Meta.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula.Match(index))
            {
                var formulaTargetQualifierImpl = operationImpl.GetParamImpl<IFormulaTargetQualifierImpl?>(0);
                if (formulaTargetQualifierImpl != null)
                {
                    formulaTargetQualifierImpl.EnsureValidOrNull(nameof(formulaTargetQualifierImpl));
                }
                var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
                formulaImpl.EnsureValidOrNull(nameof(formulaImpl));
                return operationImpl.ReturnResult(MultiCatalog.CanAddAppointedFormula(formulaTargetQualifierImpl != null ? formulaTargetQualifierImpl.FormulaTargetQualifier: default(IFormulaTargetQualifier), formulaImpl?.Formula));
            }

            if (Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
            {
                // Looks up the appointed concept for parameter 0; the model result is converted
                // before it is returned.
                var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiCatalog.GetAppointedConcept(conceptImpl?.Concept)));
            }
            if (Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(index))
            {
                // Unlike the other concept branches, parameter 0 here is an AppointedConceptImpl,
                // and its AppointedConcept is what the model receives.
                var appointedConceptImpl = operationImpl.GetParamImpl<AppointedConceptImpl>(0);
                appointedConceptImpl.EnsureValidOrNull(nameof(appointedConceptImpl));
                return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiCatalog.GetOverlappedAppointedConcept(appointedConceptImpl?.AppointedConcept)));
            }

            // False tells the caller that neither the base nor this class recognised the index.
            return false;
        }

        /// <summary>
        /// For a matching index, builds a CollectionImpl over the selected model collection, with
        /// this object as owner and the caller's collectionId, and returns that collection's
        /// IsAlive() result. So true needs both a match and a live collection.
        /// </summary>
        public override bool GetMemberCollection(Welletec.Polynom.Api.Service.Implementations.Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            // AppointedFormulas and AllAppointedFormulas are separate model collections, and each
            // gets its own CollectionImpl when requested.
            if (Meta.IntfFormulaAppointer.AppointedFormulas.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MultiCatalog.AppointedFormulas, collectionId).IsAlive();
            if (Meta.IntfFormulaAppointer.AllAppointedFormulas.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MultiCatalog.AllAppointedFormulas, collectionId).IsAlive();

            // The five concept-appointer collections are each matched separately; the first index
            // that matches decides which model collection is wrapped.
            if (Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MultiCatalog.AppointedConcepts, collectionId).IsAlive();
            if (Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MultiCatalog.AllAppointedConcepts, collectionId).IsAlive();
            if (Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MultiCatalog.EffectiveAppointedConcepts, collectionId).IsAlive();
            if (Meta.IntfConceptAppointer.Concepts.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MultiCatalog.Concepts, collectionId).IsAlive();
            if (Meta.IntfConceptAppointer.SubAppointers.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MultiCatalog.SubAppointers, collectionId).IsAlive();

            // Every branch here passes ObjectManager.PropertiesModelRegistry, so all collections
            // are built with the same registry.
            if (Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings.Match(index))
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, MultiCatalog.UsersWithOwnTableSettings, collectionId).IsAlive();

            return false;
        }

        /// <summary>
        /// Reads a property by index into value. Members inherited through interfaces are matched
        /// with Match(Meta.MultiCatalog, index), and Reference, which belongs to MultiCatalog
        /// itself, with Match(index). If false is returned, value holds whatever the base call
        /// assigned.
        /// </summary>
        protected override bool GetValue(byte index, out object? value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            // Object-valued properties such as Security, Reference, SuperAppointer and the table
            // settings go through GetApiObjectData. ClassId, IsEntry, IsReverseOrder and the
            // override flag are returned unconverted.
            if (Meta.IntfCatalogWithSecurity.Security.Match(Meta.MultiCatalog, index))
            {
                value = ObjectManager.GetApiObjectData(MultiCatalog.Security);
                return true;
            }
            if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.MultiCatalog, index))
            {
                value = MultiCatalog.ClassId;
                return true;
            }
            if (Meta.IntfReferenceEntry.IsEntry.Match(Meta.MultiCatalog, index))
            {
                value = MultiCatalog.IsEntry;
                return true;
            }

            // Reference is matched without Meta.MultiCatalog because it is read from
            // Meta.MultiCatalog itself rather than from an interface metadata entry.
            if (Meta.MultiCatalog.Reference.Match(index))
            {
                value = ObjectManager.GetApiObjectData(MultiCatalog.Reference);
                return true;
            }

            if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.MultiCatalog, index))
            {
                value = ObjectManager.GetApiObjectData(MultiCatalog.SuperAppointer);
                return true;
            }
            // IsReverseOrder is a plain boolean and is stored in value unchanged.
            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.MultiCatalog, index))
            {
                value = MultiCatalog.IsReverseOrder;
                return true;
            }

            if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.MultiCatalog, index))
            {
                value = ObjectManager.GetApiObjectData(MultiCatalog.TableSettings);
                return true;
            }
            // TableSettingsAreOverriddenForCurrentUser is returned raw, while
            // TableSettingsForCurrentUser below is converted, because it yields an object.
            if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.MultiCatalog, index))
            {
                value = MultiCatalog.TableSettingsAreOverriddenForCurrentUser;
                return true;
            }
            if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.MultiCatalog, index))
            {
                value = ObjectManager.GetApiObjectData(MultiCatalog.TableSettingsForCurrentUser);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes a property by index. Only ClassId, IsEntry, IsReverseOrder and the table-settings
        /// override flag are writable here. Each branch returns true when its index matches,
        /// whether or not the value changed.
        /// </summary>
        protected override bool SetValue(byte index, object? value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.MultiCatalog, index))
            {
                // Example: if ClassId is already "A" and value is "A", the setter is skipped; if
                // value is "B", ClassId is assigned "B". A null value casts to a null string and
                // is compared the same way.
                var propertyValue = MultiCatalog.ClassId;
                var newPropertyValue = (string)(value);
                if (propertyValue != newPropertyValue)
                {
                    MultiCatalog.ClassId = newPropertyValue;
                }
                return true;
            }
            if (Meta.IntfReferenceEntry.IsEntry.Match(Meta.MultiCatalog, index))
            {
                var propertyValue = MultiCatalog.IsEntry;
                // Unboxing a null value to bool throws, so the boolean properties need a non-null
                // boxed bool.
                var newPropertyValue = (bool)(value);
                if (propertyValue != newPropertyValue)
                {
                    MultiCatalog.IsEntry = newPropertyValue;
                }
                return true;
            }

            // Same compare-then-assign pattern as above: the model setter runs only when the
            // incoming bool differs from the current one.
            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.MultiCatalog, index))
            {
                var propertyValue = MultiCatalog.IsReverseOrder;
                var newPropertyValue = (bool)(value);
                if (propertyValue != newPropertyValue)
                {
                    MultiCatalog.IsReverseOrder = newPropertyValue;
                }
                return true;
            }
            // Writing this flag goes straight to the model property; whether that changes
            // TableSettingsForCurrentUser depends on the model.
            if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.MultiCatalog, index))
            {
                var propertyValue = MultiCatalog.TableSettingsAreOverriddenForCurrentUser;
                var newPropertyValue = (bool)(value);
                if (propertyValue != newPropertyValue)
                {
                    MultiCatalog.TableSettingsAreOverriddenForCurrentUser = newPropertyValue;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Translates a model property-change notification into queued API property events. The
        /// base runs first, and names that match no case here enqueue nothing from this class.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                // Case labels are the interface member names taken with nameof, so propertyName
                // must equal those names exactly to be forwarded.
                case nameof(Welletec.Polynom.Api.ICatalogWithSecurity.Security):
                    EnqueuePropertyEvent(Meta.MultiCatalog, Meta.IntfCatalogWithSecurity.Security);
                    break;

                case nameof(Welletec.Polynom.Api.IAbleToHaveClassId.ClassId):
                    EnqueuePropertyEvent(Meta.MultiCatalog, Meta.IntfAbleToHaveClassId.ClassId);
                    break;
                case nameof(Welletec.Polynom.Api.IReferenceEntry.IsEntry):
                    EnqueuePropertyEvent(Meta.MultiCatalog, Meta.IntfReferenceEntry.IsEntry);
                    break;

                // Reference is queued with its own MultiCatalog metadata entry alone; the other
                // cases pass Meta.MultiCatalog with an interface member entry.
                case nameof(Welletec.Polynom.Api.IMultiCatalog.Reference):
                    EnqueuePropertyEvent(Meta.MultiCatalog.Reference);
                    break;

                case nameof(Welletec.Polynom.Api.IConceptAppointer.SuperAppointer):
                    EnqueuePropertyEvent(Meta.MultiCatalog, Meta.IntfConceptAppointer.SuperAppointer);
                    break;
                case nameof(Welletec.Polynom.Api.IConceptAppointer.IsReverseOrder):
                    EnqueuePropertyEvent(Meta.MultiCatalog, Meta.IntfConceptAppointer.IsReverseOrder);
                    break;

                // The three table-settings names each queue their own event, so a change reported
                // under one name does not queue events for the other two.
                case nameof(Welletec.Polynom.Api.IStructureItemWithTableSettings.TableSettings):
                    EnqueuePropertyEvent(Meta.MultiCatalog, Meta.IntfStructureItemWithTableSettings.TableSettings);
                    break;
                case nameof(Welletec.Polynom.Api.IStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser):
                    EnqueuePropertyEvent(Meta.MultiCatalog, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser);
                    break;
                case nameof(Welletec.Polynom.Api.IStructureItemWithTableSettings.TableSettingsForCurrentUser):
                    EnqueuePropertyEvent(Meta.MultiCatalog, Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser);
                    break;
            }
        }
        #endregion
    }
}
