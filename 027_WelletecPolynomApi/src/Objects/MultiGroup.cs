/*
 * Represents a multi-group on the client side, exposing its data as properties and its operations
 * as remote calls. Scalar and reference properties go through RequestData or SendData with the
 * Meta.MultiGroup class descriptor, a member descriptor and a ref to the backing field, so those
 * helpers can read or overwrite the field. List-valued members go through EnsureManagedCollection
 * with a ManagedApiCollection field. Operations are forwarded to ProxyClient.Execute with this
 * object, an operation descriptor and the arguments. SetValue and GetValue map a member index byte
 * onto the same fields, and both consult the base class first.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Adds security, class id, icon, concept and formula appointment, table settings and
    /// multi-cataloged items to BaseGroup. Members inherited from interfaces are addressed through
    /// Meta.Intf descriptors paired with Meta.MultiGroup.
    /// </summary>
    internal class MultiGroup : BaseGroup, IMultiGroup
    {
        /// <summary>
        /// Shared by Security and the explicit IStructureItemWithSecurity.Security. SetValue writes
        /// it under either of the two security member descriptors.
        /// </summary>
        private IGroupSecurity _security;
        private bool _isEntry;
        private string _classId;
        private int _iconCode;

        /// <summary>
        /// Backing fields for collection properties, each passed by ref to EnsureManagedCollection.
        /// Neither SetValue nor GetValue touches them.
        /// </summary>
        private ManagedApiCollection _appointedConcepts;
        private ManagedApiCollection _allAppointedConcepts;
        private ManagedApiCollection _effectiveAppointedConcepts;
        private ManagedApiCollection _concepts;
        private IConceptAppointer _superAppointer;
        private ManagedApiCollection _subAppointers;
        private bool _isReverseOrder;
        private ManagedApiCollection _appointedFormulas;
        private ManagedApiCollection _allAppointedFormulas;

        private IHierarchicalTableSettings _tableSettings;
        private bool _tableSettingsAreOverriddenForCurrentUser;
        private IUserTableSettings _tableSettingsForCurrentUser;
        private ManagedApiCollection _usersWithOwnTableSettings;

        private ManagedApiCollection _multiCatalogedItems;

        public MultiGroup(
            ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        /// <summary>
        /// Read-only, with no matching SendData call, so within this class only SetValue changes
        /// _security.
        /// </summary>
        public IGroupSecurity Security => RequestData(Meta.MultiGroup, Meta.IntfGroupWithSecurity.Security, ref _security);
        /// <summary>
        /// The getter and setter share one class and member descriptor pair. The setter hands
        /// SendData the ref field together with the new value.
        /// </summary>
        public bool IsEntry { get => RequestData(Meta.MultiGroup, Meta.IntfReferenceEntry.IsEntry, ref _isEntry); set => SendData(Meta.MultiGroup, Meta.IntfReferenceEntry.IsEntry, ref _isEntry, value); }
        public string ClassId { get => RequestData(Meta.MultiGroup, Meta.IntfAbleToHaveClassId.ClassId, ref _classId); set => SendData(Meta.MultiGroup, Meta.IntfAbleToHaveClassId.ClassId, ref _classId, value); }
        public int IconCode { get => RequestData(Meta.MultiGroup, Meta.IntfAbleToHaveIcon.IconCode, ref _iconCode); set => SendData(Meta.MultiGroup, Meta.IntfAbleToHaveIcon.IconCode, ref _iconCode, value); }

        /// <summary>
        /// Returns the same value as Security, so both interfaces observe one shared field.
        /// </summary>
        IStructureSecurity IStructureItemWithSecurity.Security => Security;
        /// <summary>
        /// Collection properties pass only the member descriptor, without Meta.MultiGroup, to
        /// EnsureManagedCollection. The type argument fixes the element type that callers see.
        /// </summary>
        public IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AppointedConcepts, ref _appointedConcepts);
        public IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AllAppointedConcepts, ref _allAppointedConcepts);
        public IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.EffectiveAppointedConcepts, ref _effectiveAppointedConcepts);
        public IApiReadOnlyCollection<IConcept> Concepts => EnsureManagedCollection<IConcept>(Meta.IntfConceptAppointer.Concepts, ref _concepts);
        /// <summary>
        /// Reference-typed and read-only. SetValue can fill it, but GetValue does not return it.
        /// </summary>
        public IConceptAppointer SuperAppointer => RequestData(Meta.MultiGroup, Meta.IntfConceptAppointer.SuperAppointer, ref _superAppointer);
        public IApiReadOnlyCollection<IConceptAppointer> SubAppointers => EnsureManagedCollection<IConceptAppointer>(Meta.IntfConceptAppointer.SubAppointers, ref _subAppointers);
        public bool IsReverseOrder { get => RequestData(Meta.MultiGroup, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder); set => SendData(Meta.MultiGroup, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value); }
        public IApiReadOnlyCollection<IAppointedFormula> AppointedFormulas => EnsureManagedCollection<IAppointedFormula>(Meta.IntfFormulaAppointer.AppointedFormulas, ref _appointedFormulas);
        public IApiReadOnlyCollection<IAppointedFormula> AllAppointedFormulas => EnsureManagedCollection<IAppointedFormula>(Meta.IntfFormulaAppointer.AllAppointedFormulas, ref _allAppointedFormulas);

        public IHierarchicalTableSettings TableSettings => RequestData(Meta.MultiGroup, Meta.IntfStructureItemWithTableSettings.TableSettings, ref _tableSettings);
        public bool TableSettingsAreOverriddenForCurrentUser { get => RequestData(Meta.MultiGroup, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser, ref _tableSettingsAreOverriddenForCurrentUser); set => SendData(Meta.MultiGroup, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser, ref _tableSettingsAreOverriddenForCurrentUser, value); }
        public IUserTableSettings TableSettingsForCurrentUser => RequestData(Meta.MultiGroup, Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser, ref _tableSettingsForCurrentUser);
        public IApiReadOnlyCollection<IUser> UsersWithOwnTableSettings => EnsureManagedCollection<IUser>(Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings, ref _usersWithOwnTableSettings);

        /// <summary>
        /// Unlike the other collections, this uses the class's own member descriptor rather than an
        /// interface one. Items are removed through RemoveMultiCatalogedItem.
        /// </summary>
        public IApiReadOnlyCollection<IMultiCatalogedItem> MultiCatalogedItems => EnsureManagedCollection<IMultiCatalogedItem>(Meta.MultiGroup.MultiCatalogedItems, ref _multiCatalogedItems);

        /// <summary>
        /// Forwards to ProxyClient.Execute with this object, the operation descriptor and the
        /// concept. The first type argument is the result type and the second is the interface the
        /// call is issued as. The methods below follow the same pattern.
        /// </summary>
        public IAppointedConcept AddAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<IAppointedConcept, IMultiGroup>(this, Meta.IntfConceptAppointer.AddAppointedConceptByConcept,
                concept);
        }

        public bool RemoveAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<bool, IMultiGroup>(this, Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept,
                concept);
        }

        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            return ProxyClient.Execute<bool, IMultiGroup>(this,
                Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept, concept);
        }

        /// <summary>
        /// Returns an IAsyncOperation handle rather than a finished result, and sends no arguments
        /// beyond this object.
        /// </summary>
        public IAsyncOperation EvaluateFormulasAsync()
        {
            return ProxyClient.Execute<IAsyncOperation, IMultiGroup>(this, Meta.IntfFormulaAppointer.EvaluateFormulasAsync);
        }

        public IUserTableSettings GetTableSettingsForUser(IUser user)
        {
            return ProxyClient.Execute<IUserTableSettings, IMultiGroup>(this,
                Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser, user);
        }

        public IUserTableSettings CreateTableSettingsForUser(IUser user)
        {
            return ProxyClient.Execute<IUserTableSettings, IMultiGroup>(this,
                Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser, user);
        }

        /// <summary>
        /// Deletion is delegated entirely to the base class's DeleteThis.
        /// </summary>
        public void Delete()
        {
            DeleteThis();
        }

        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<IAppointedConcept, IMultiGroup>(this,
                Meta.IntfConceptAppointer.GetAppointedConceptByConcept, concept);
        }

        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept)
        {
            return ProxyClient.Execute<IOverlappedAppointedConcept, IMultiGroup>(this,
                Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept, appointedConcept);
        }

        /// <summary>
        /// Arguments are sent in the order qualifier, then formula. CanAddAppointedFormula takes
        /// the same pair and calls the matching check operation.
        /// </summary>
        public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            return ProxyClient.Execute<IAppointedFormula, IMultiGroup>(this,
                Meta.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula,
                formulaTargetQualifier,
                formula);
        }

        public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            return ProxyClient.Execute<bool, IMultiGroup>(this,
                Meta.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula,
                formulaTargetQualifier,
                formula);
        }

        /// <summary>
        /// Uses the Execute overload without a result type argument, so nothing comes back to the
        /// caller.
        /// </summary>
        public void RecalculateUniqueIdForInheritors()
        {
            ProxyClient.Execute<IMultiGroup>(this,
              Meta.IntfAbleToHaveClassId.RecalculateUniqueIdForInheritors);
        }

        public string GetEffectiveClassId()
        {
            return ProxyClient.Execute<string, IMultiGroup>(this,
              Meta.IntfAbleToHaveClassId.GetEffectiveClassId);
        }

        public bool RemoveMultiCatalogedItem(IMultiCatalogedItem multiCatalogedItem)
        {
            return ProxyClient.Execute<bool, IMultiGroup>(this,
              Meta.MultiGroup.RemoveMultiCatalogedItemByMultiCatalogedItem, multiCatalogedItem);
        }

        /// <summary>
        /// Stores value in the field owned by index and returns true if this class or its base owns
        /// that index, false otherwise. The base is tried first, so any index it claims never
        /// reaches the branches below. Each cast throws if value has a different type, and a null
        /// value for a bool or int member throws when unboxed.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // The empty body lets a true result from the base fall through to the final return
            // true.
            if (base.SetValue(index, value))
            {
            }
            else if (Meta.IntfGroupWithSecurity.Security.Match(Meta.MultiGroup, index))
            {
                _security = (IGroupSecurity)value;
            }
            else if (Meta.IntfReferenceEntry.IsEntry.Match(Meta.MultiGroup, index))
            {
                _isEntry = (bool)value;
            }
            else if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.MultiGroup, index))
            {
                _classId = (string)value;
            }
            else if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.MultiGroup, index))
            {
                _iconCode = (int)value;
            }
            else if (Meta.IntfStructureItemWithSecurity.Security.Match(Meta.MultiGroup, index))
            {
                _security = (IGroupSecurity)value;
            }
            else if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.MultiGroup, index))
            {
                _superAppointer = (IConceptAppointer)value;
            }
            else if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.MultiGroup, index))
            {
                _isReverseOrder = (bool)value;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.MultiGroup, index))
            {
                _tableSettings = (IHierarchicalTableSettings)value;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.MultiGroup, index))
            {
                _tableSettingsAreOverriddenForCurrentUser = (bool)value;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.MultiGroup, index))
            {
                _tableSettingsForCurrentUser = (IUserTableSettings)value;
            }
            else
            {
                // The index belongs to neither this class nor its base.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the member at index into value, trying the base first. Only the five members that
        /// have setters are returned here: IsEntry, ClassId, IconCode, IsReverseOrder and
        /// TableSettingsAreOverriddenForCurrentUser. The security, super appointer and table
        /// settings fields are written by SetValue but not read back, so their indexes return false
        /// unless the base claims them.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            // As in SetValue, the empty body lets a true result from the base fall through to
            // return true.
            if (base.GetValue(index, out value))
            {
            }
            else if (Meta.IntfReferenceEntry.IsEntry.Match(Meta.MultiGroup, index))
            {
                value = _isEntry;
            }
            else if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.MultiGroup, index))
            {
                value = _classId;
            }
            else if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.MultiGroup, index))
            {
                value = _iconCode;
            }
            else if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.MultiGroup, index))
            {
                value = _isReverseOrder;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.MultiGroup, index))
            {
                value = _tableSettingsAreOverriddenForCurrentUser;
            }
            else
            {
                // value keeps whatever base.GetValue assigned to it through the out parameter.
                return false;
            }

            return true;
        }
    }
}
