/*
 * Exposes a catalog object whose state is reached through a proxy. Each property getter passes a
 * metadata member and its private backing field by reference to RequestData or
 * EnsureManagedCollection. Each setter hands the new value and the same field to SendData.
 * Operations such as appointing concepts, checking formulas and managing per-user table settings
 * go unchanged to ProxyClient.Execute, with this object and the matching metadata member. The
 * SetValue and GetValue overrides let the base class write or read the backing fields by byte
 * index, and the base class is consulted first, so indexes it handles never reach the checks here.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using MC = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// The class is abstract, so only derived catalog types are created. It adds no construction
    /// logic of its own.
    /// </summary>
    internal abstract class MultiCatalog : BaseCatalog,
        IMultiCatalog
    {
        #region поля и конструкторы
        /// <summary>
        /// This one field backs two metadata entries. SetValue writes it for both the
        /// catalog-security and the structure-security indexes, and the explicit
        /// IStructureItemWithSecurity.Security returns the same object.
        /// </summary>
        private ICatalogSecurity _security;
        private string _classId;
        private bool _isEntry;

        /// <summary>
        /// Collection fields are reached only through EnsureManagedCollection. Neither SetValue nor
        /// GetValue reads or writes them.
        /// </summary>
        private ManagedApiCollection _appointedFormulas;
        private ManagedApiCollection _allAppointedFormulas;

        /// <summary>
        /// Lookups for this field use MC.MultiCatalog.Reference without the Meta.MultiCatalog
        /// argument, both in the Reference property and in SetValue.
        /// </summary>
        private IReference _reference;
        
        private ManagedApiCollection _appointedConcepts;
        private ManagedApiCollection _allAppointedConcepts;
        private ManagedApiCollection _effectiveAppointedConcepts;
        private ManagedApiCollection _concepts;
        private IConceptAppointer _superAppointer;
        private ManagedApiCollection _subAppointers;
        private bool _isReverseOrder;

        private IHierarchicalTableSettings _tableSettings;
        private bool _tableSettingsAreOverriddenForCurrentUser;
        private IUserTableSettings _tableSettingsForCurrentUser;

        private ManagedApiCollection _usersWithOwnTableSettings;

        /// <summary>
        /// Forwards the metadata and object id unchanged to BaseCatalog.
        /// </summary>
        protected MultiCatalog(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }
        #endregion

        /// <summary>
        /// There is no setter here, but the field can still be replaced when the base class calls
        /// SetValue with the security index.
        /// </summary>
        public ICatalogSecurity Security => RequestData(Meta.MultiCatalog,
            MC.IntfCatalogWithSecurity.Security, ref _security);

        /// <summary>
        /// This is the stored class id only. GetEffectiveClassId is a separate proxy call that does
        /// not read _classId.
        /// </summary>
        public string ClassId
        {
            get => RequestData(Meta.MultiCatalog, MC.IntfAbleToHaveClassId.ClassId, ref _classId);
            set => SendData(Meta.MultiCatalog, MC.IntfAbleToHaveClassId.ClassId, ref _classId, value);
        }
        public bool IsEntry
        {
            get => RequestData(Meta.MultiCatalog, MC.IntfReferenceEntry.IsEntry, ref _isEntry);
            set => SendData(Meta.MultiCatalog, MC.IntfReferenceEntry.IsEntry, ref _isEntry, value);
        }

        #region implemented members

        /// <summary>
        /// Returns the same object as the public Security property, so both interface views share
        /// one cached field.
        /// </summary>
        IStructureSecurity IStructureItemWithSecurity.Security => Security;

        /// <summary>
        /// AppointedFormulas and AllAppointedFormulas use distinct metadata members and distinct
        /// fields, so each collection is cached on its own.
        /// </summary>
        public IApiReadOnlyCollection<IAppointedFormula> AppointedFormulas => 
            EnsureManagedCollection<IAppointedFormula>(MC.IntfFormulaAppointer.AppointedFormulas, ref _appointedFormulas);
        public IApiReadOnlyCollection<IAppointedFormula> AllAppointedFormulas =>
            EnsureManagedCollection<IAppointedFormula>(MC.IntfFormulaAppointer.AllAppointedFormulas, ref _allAppointedFormulas);

        /// <summary>
        /// This is the only getter that calls RequestData without Meta.MultiCatalog, which matches
        /// the index-only Match used for Reference in SetValue.
        /// </summary>
        public IReference Reference => RequestData(MC.MultiCatalog.Reference, ref _reference);

        public IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts => 
            EnsureManagedCollection<IAppointedConcept>(MC.IntfConceptAppointer.AppointedConcepts, ref _appointedConcepts);
        public IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts =>
            EnsureManagedCollection<IAppointedConcept>(MC.IntfConceptAppointer.AllAppointedConcepts, ref _allAppointedConcepts);
        public IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts =>
            EnsureManagedCollection<IAppointedConcept>(MC.IntfConceptAppointer.EffectiveAppointedConcepts, ref _effectiveAppointedConcepts);

        public IApiReadOnlyCollection<IConcept> Concepts =>
            EnsureManagedCollection<IConcept>(MC.IntfConceptAppointer.Concepts, ref _concepts);

        /// <summary>
        /// This is a single reference cached in _superAppointer, while SubAppointers is a managed
        /// collection in its own field.
        /// </summary>
        public IConceptAppointer SuperAppointer =>
            RequestData(Meta.MultiCatalog, MC.IntfConceptAppointer.SuperAppointer, ref _superAppointer);
        public IApiReadOnlyCollection<IConceptAppointer> SubAppointers =>
            EnsureManagedCollection<IConceptAppointer>(MC.IntfConceptAppointer.SubAppointers, ref _subAppointers);
        public bool IsReverseOrder
        {
            get => RequestData(Meta.MultiCatalog, MC.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder);
            set => SendData(Meta.MultiCatalog, MC.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value);
        }

        public IHierarchicalTableSettings TableSettings =>
            RequestData(Meta.MultiCatalog,
                MC.IntfStructureItemWithTableSettings.TableSettings, ref _tableSettings);
        /// <summary>
        /// The flag is a plain bool field, so GetValue can also return it by index. The settings
        /// object itself comes from TableSettingsForCurrentUser.
        /// </summary>
        public bool TableSettingsAreOverriddenForCurrentUser
        {
            get => RequestData(Meta.MultiCatalog,
                MC.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser,
                ref _tableSettingsAreOverriddenForCurrentUser);
            set => SendData(Meta.MultiCatalog,
                MC.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser,
                ref _tableSettingsAreOverriddenForCurrentUser, value);
        }

        public IUserTableSettings TableSettingsForCurrentUser =>
            RequestData(Meta.MultiCatalog,
                MC.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser, ref _tableSettingsForCurrentUser);

        public IApiReadOnlyCollection<IUser> UsersWithOwnTableSettings =>
            EnsureManagedCollection<IUser>(MC.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings,
                ref _usersWithOwnTableSettings);

        /// <summary>
        /// The result is not stored in any field, so every call goes to the proxy again.
        /// CreateTableSettingsForUser below has the same shape but uses a different metadata
        /// member.
        /// </summary>
        public IUserTableSettings GetTableSettingsForUser(IUser user)
        {
            return ProxyClient.Execute<IUserTableSettings, IMultiCatalog>(
                this,
                MC.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser,
                user);
        }
        public IUserTableSettings CreateTableSettingsForUser(IUser user)
        {
            return ProxyClient.Execute<IUserTableSettings, IMultiCatalog>(
                this,
                MC.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser,
                user);
        }

        /// <summary>
        /// The call passes no arguments beyond this object and returns the IAsyncOperation from the
        /// proxy. No local field changes.
        /// </summary>
        public IAsyncOperation EvaluateFormulasAsync()
        {
            return ProxyClient.Execute<IAsyncOperation, IMultiCatalog>(
                this,
                MC.IntfFormulaAppointer.EvaluateFormulasAsync);
        }
        /// <summary>
        /// The proxy's result is returned as is, and none of the cached concept collections is
        /// touched here.
        /// </summary>
        public IAppointedConcept AddAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<IAppointedConcept, IMultiCatalog>(
                this,
                MC.IntfConceptAppointer.AddAppointedConceptByConcept,
                concept);
        }
        /// <summary>
        /// The bool comes straight from the proxy, and the cached collection fields are left as
        /// they are.
        /// </summary>
        public bool RemoveAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<bool, IMultiCatalog>(
                this,
                MC.IntfConceptAppointer.RemoveAppointedConceptByConcept,
                concept);
        }
        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            return ProxyClient.Execute<bool, IMultiCatalog>(
                this,
                MC.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept,
                concept);
        }

        /// <summary>
        /// Uses the Execute overload without a result type argument, since nothing is returned.
        /// </summary>
        public void RecalculateUniqueIdForInheritors()
        {
            ProxyClient.Execute<IMultiCatalog>(
                this,
                MC.IntfAbleToHaveClassId.RecalculateUniqueIdForInheritors);
        }
        public string GetEffectiveClassId()
        {
            return ProxyClient.Execute<string, IMultiCatalog>(
                this,
                MC.IntfAbleToHaveClassId.GetEffectiveClassId);
        }

        /// <summary>
        /// The qualifier and the formula are passed in that order, which matches the order in the
        /// metadata member's name.
        /// </summary>
        public IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            return ProxyClient.Execute<IAppointedFormula, IMultiCatalog>(
                this,
                MC.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula,
                formulaTargetQualifier,
                formula);
        }
        /// <summary>
        /// Takes the same pair, in the same order, as AddAppointedFormula, and returns the proxy's
        /// bool.
        /// </summary>
        public bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula)
        {
            return ProxyClient.Execute<bool, IMultiCatalog>(
                this,
                MC.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula,
                formulaTargetQualifier,
                formula);
        }

        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<IAppointedConcept, IMultiCatalog>(
                this,
                MC.IntfConceptAppointer.GetAppointedConceptByConcept,
                concept);
        }
        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept)
        {
            return ProxyClient.Execute<IOverlappedAppointedConcept, IMultiCatalog>(
                this,
                MC.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept,
                appointedConcept);
        }
        #endregion

        #region внутренние методы

        /// <summary>
        /// Stores a value pushed in by index and returns true when the index belongs to this class
        /// or its base. For example, an index matching IsEntry under Meta.MultiCatalog is cast to
        /// bool, written to _isEntry, and true is returned. Any other index yields false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // The base class gets first claim, so an index it recognizes never reaches the checks
            // below.
            if (base.SetValue(index, value))
            {
                return true;
            }

            // Each cast is exact. A value of the wrong type throws, and a null value for a bool
            // field fails when it is unboxed.
            if (MC.IntfCatalogWithSecurity.Security.Match(Meta.MultiCatalog, index))
            {
                _security = (ICatalogSecurity)value;
                return true;
            }
            if (MC.IntfAbleToHaveClassId.ClassId.Match(Meta.MultiCatalog, index))
            {
                _classId = (string)value;
                return true;
            }
            if (MC.IntfReferenceEntry.IsEntry.Match(Meta.MultiCatalog, index))
            {
                _isEntry = (bool)value;
                return true;
            }
            // This second security index writes the same _security field, also cast to
            // ICatalogSecurity, so a value of any other security type would fail the cast.
            if (MC.IntfStructureItemWithSecurity.Security.Match(Meta.MultiCatalog, index))
            {
                _security = (ICatalogSecurity)value;
                return true;
            }
            // Match is called here with the index alone, unlike the neighbouring checks that also
            // pass Meta.MultiCatalog.
            if (MC.MultiCatalog.Reference.Match(index))
            {
                _reference = (IReference)value;
                return true;
            }
            if (MC.IntfConceptAppointer.SuperAppointer.Match(Meta.MultiCatalog, index))
            {
                _superAppointer = (IConceptAppointer)value;
                return true;
            }
            if (MC.IntfConceptAppointer.IsReverseOrder.Match(Meta.MultiCatalog, index))
            {
                _isReverseOrder = (bool)value;
                return true;
            }
            if (MC.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.MultiCatalog, index))
            {
                _tableSettings = (IHierarchicalTableSettings)value;
                return true;
            }
            if (MC.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.MultiCatalog,
                    index))
            {
                _tableSettingsAreOverriddenForCurrentUser = (bool)value;
                return true;
            }
            if (MC.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.MultiCatalog, index))
            {
                _tableSettingsForCurrentUser = (IUserTableSettings)value;
                return true;
            }

            // Collection fields have no branch here, so their indexes end up returning false.
            return false;
        }

        /// <summary>
        /// Reads a backing field by index for the base class. After the base class, it answers only
        /// for the four string and bool fields: class id, entry flag, reverse order and the
        /// per-user override flag.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            // When the base class knows the index, its value is returned unchanged.
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (MC.IntfAbleToHaveClassId.ClassId.Match(Meta.MultiCatalog, index))
            {
                value = _classId;
                return true;
            }
            if (MC.IntfReferenceEntry.IsEntry.Match(Meta.MultiCatalog, index))
            {
                value = _isEntry;
                return true;
            }
            if (MC.IntfConceptAppointer.IsReverseOrder.Match(Meta.MultiCatalog, index))
            {
                value = _isReverseOrder;
                return true;
            }
            if (MC.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.MultiCatalog, index))
            {
                value = _tableSettingsAreOverriddenForCurrentUser;
                return true;
            }
            // Indexes for object-typed fields such as _security, _reference or _tableSettings fall
            // through to here, even though SetValue accepts them.
            return false;
        }

        #endregion
    }
}
