/*
 * Gives client access to an element factory table through ProxyClient, covering several roles at
 * once: concept appointer, property-owner scope, table-settings holder and row container. Getters
 * pass a meta descriptor and a backing field by ref to RequestData or EnsureManagedCollection, and
 * the four setters go through SendData. Commands become ProxyClient.Execute calls, and scope
 * queries go through ExecuteCollection, ExecuteApiDataCollection or DirectEnumerable. Set
 * operations produce a DynamicPropertyOwnerScope that combines this table with another scope.
 * SetValue and GetValue map a byte member index onto the scalar backing fields, and they defer to
 * the base class first.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;


namespace Welletec.Polynom.Api.Objects
{
    #region ApiObject Implementation

    internal class ElementFactoryTable : ApiObject, IElementFactoryTable
    {
        #region fields region

        /// <summary>
        /// Scalar fields are written by SetValue, while the ManagedApiCollection fields are reached
        /// only through EnsureManagedCollection.
        /// </summary>
        private IElementFactory _elementFactory;
        private ManagedApiCollection _elementFactoryTableRows;
        private ManagedApiCollection _coreContractPropertySources;
        private ManagedApiCollection _coreContracts;
        private ManagedApiCollection _appointedConcepts;
        private ManagedApiCollection _allAppointedConcepts;
        private ManagedApiCollection _effectiveAppointedConcepts;
        private ManagedApiCollection _concepts;
        /// <summary>
        /// SuperAppointer is a single object read through RequestData, whereas SubAppointers below
        /// is a managed collection.
        /// </summary>
        private IConceptAppointer _superAppointer;
        private ManagedApiCollection _subAppointers;
        private bool _isReverseOrder;
        private string _name;
        private string _prefix;
        private string _absoluteCode;
        private Guid _id;
        private IHierarchicalTableSettings _tableSettings;
        private bool _tableSettingsAreOverriddenForCurrentUser;
        private IUserTableSettings _tableSettingsForCurrentUser;
        private ManagedApiCollection _usersWithOwnTableSettings;

        #endregion

        public ElementFactoryTable(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) { }
        #region properties region

        public IElementFactory ElementFactory
        {
            get { return RequestData(Meta.ElementFactoryTable.ElementFactory, ref _elementFactory); }
        }
          
        public IApiReadOnlyCollection<IElementFactoryTableRow> ElementFactoryTableRows
        {
            get { return EnsureManagedCollection<IElementFactoryTableRow>(Meta.ElementFactoryTable.ElementFactoryTableRows, ref _elementFactoryTableRows); }
        }
          
        public IApiReadOnlyCollection<IContractPropertySource> CoreContractPropertySources
        {
            get { return EnsureManagedCollection<IContractPropertySource>(Meta.ElementFactoryTable.CoreContractPropertySources, ref _coreContractPropertySources); }
        }
          
        public IApiReadOnlyCollection<IContract> CoreContracts
        {
            get { return EnsureManagedCollection<IContract>(Meta.ElementFactoryTable.CoreContracts, ref _coreContracts); }
        }
          
        public IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts
        {
            // Collection properties pass only the member meta, even when the member comes from an
            // interface, while scalar interface properties also pass Meta.ElementFactoryTable.
            get { return EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AppointedConcepts, ref _appointedConcepts); }
        }
          
        public IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts
        {
            get { return EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AllAppointedConcepts, ref _allAppointedConcepts); }
        }
          
        public IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts
        {
            get { return EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.EffectiveAppointedConcepts, ref _effectiveAppointedConcepts); }
        }
          
        public IApiReadOnlyCollection<IConcept> Concepts
        {
            get { return EnsureManagedCollection<IConcept>(Meta.IntfConceptAppointer.Concepts, ref _concepts); }
        }
          
        public IConceptAppointer SuperAppointer
        {
            get { return RequestData(Meta.ElementFactoryTable, Meta.IntfConceptAppointer.SuperAppointer, ref _superAppointer); }
        }
          
        public IApiReadOnlyCollection<IConceptAppointer> SubAppointers
        {
            get { return EnsureManagedCollection<IConceptAppointer>(Meta.IntfConceptAppointer.SubAppointers, ref _subAppointers); }
        }
          
        public bool IsReverseOrder
        {
            // IsReverseOrder is one of the four writable properties, and GetValue returns the same
            // four.
            get { return RequestData(Meta.ElementFactoryTable, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder); }
            set { SendData(Meta.ElementFactoryTable, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value); }
        }
          
        public string Name
        {
            get { return RequestData(Meta.ElementFactoryTable, Meta.IntfAbleToHaveChangeableName.Name, ref _name); }
            set { SendData(Meta.ElementFactoryTable, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value); }
        }
          
        public string Prefix
        {
            // Prefix is the table's own member, so only its member meta is passed, both here and
            // in the SetValue and GetValue matches.
            get { return RequestData(Meta.ElementFactoryTable.Prefix, ref _prefix); }
            set { SendData(Meta.ElementFactoryTable.Prefix, ref _prefix, value); }
        }
          
        public string AbsoluteCode
        {
            get { return RequestData(Meta.ElementFactoryTable, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode); }
        }
          
        public Guid Id
        {
            // Id has no setter, so apart from RequestData its field is written only by SetValue.
            get { return RequestData(Meta.ElementFactoryTable, Meta.IntfAbleToHaveId.Id, ref _id); }
        }
          
        public IHierarchicalTableSettings TableSettings
        {
            get { return RequestData(Meta.ElementFactoryTable, Meta.IntfStructureItemWithTableSettings.TableSettings, ref _tableSettings); }
        }
          
        public bool TableSettingsAreOverriddenForCurrentUser
        {
            // The override flag is writable, while the per-user settings object below is
            // read-only.
            get { return RequestData(Meta.ElementFactoryTable, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser, ref _tableSettingsAreOverriddenForCurrentUser); }
            set { SendData(Meta.ElementFactoryTable, Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser, ref _tableSettingsAreOverriddenForCurrentUser, value); }
        }
          
        public IUserTableSettings TableSettingsForCurrentUser
        {
            get { return RequestData(Meta.ElementFactoryTable, Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser, ref _tableSettingsForCurrentUser); }
        }
          
        public IApiReadOnlyCollection<IUser> UsersWithOwnTableSettings
        {
            get { return EnsureManagedCollection<IUser>(Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings, ref _usersWithOwnTableSettings); }
        }

        #endregion
        #region methods region

        public IAppointedConcept AddAppointedConcept(IConcept concept)
        {
            // The server returns the new appointed concept typed as IAppointedConcept.
            return ProxyClient.Execute<IAppointedConcept, IElementFactoryTable>(this, Meta.IntfConceptAppointer.AddAppointedConceptByConcept, concept);
        }

        public bool RemoveAppointedConcept(IConcept concept)
        {
            // The bool result comes back from the Execute call and is returned unchanged.
            return ProxyClient.Execute<bool, IElementFactoryTable>(this, Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept, concept);
        }

        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            return ProxyClient.Execute<bool, IElementFactoryTable>(this, Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept, concept);
        }

        public IUserTableSettings GetTableSettingsForUser(IUser user)
        {
            // Get and Create differ only in the meta method that is sent, and both take the user
            // as the single argument.
            return ProxyClient.Execute<IUserTableSettings, IElementFactoryTable>(this, Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser, user);
        }

        public IUserTableSettings CreateTableSettingsForUser(IUser user)
        {
            return ProxyClient.Execute<IUserTableSettings, IElementFactoryTable>(this, Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser, user);
        }

        public IElementFactoryTableRow CreateElementFactoryTableRow()
        {
            // Takes no argument beyond this table and the meta method.
            return ProxyClient.Execute<IElementFactoryTableRow, IElementFactoryTable>(this, Meta.ElementFactoryTable.CreateElementFactoryTableRow);
        }

        public IAsyncOperation<ITable> CreateTableAsync()
        {
            // Returns an IAsyncOperation handle produced by Execute instead of an ITable, so the
            // table is obtained through that handle.
            return ProxyClient.Execute<IAsyncOperation<ITable>, IElementFactoryTable>(this, Meta.ElementFactoryTable.CreateTableAsync);
        }

        public IEnumerable<T> GetEnumerable<T>()
            where T : class, IPropertyOwner
        {
            // The object type is resolved when GetEnumerable is called. The server request sits
            // inside the lambda given to DirectEnumerable, so it runs when that lambda is invoked,
            // not when this method returns.
            int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
            return new DirectEnumerable<T>(() => { return new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, IElementFactoryTable>(this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, objectType)); });
        }

        public IApiReadOnlyCollection<T> ToCollection<T>()
            where T : class, IPropertyOwner
        {
            // Unlike GetEnumerable, this calls ExecuteCollection at once and returns its result.
            int objectType = (int)ProxyClient.GetApiObjectType(typeof(T));
            return ProxyClient.ExecuteCollection<T, IElementFactoryTable>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
            where T : class, IPropertyOwner
        {
            // The ObjectType is kept as an enum here, because
            // CreatePropertyOwnerScopeItemsEnumerator takes it together with simplify, which is
            // false by default.
            ObjectType objectType = ProxyClient.GetApiObjectType(typeof(T));
            return new DirectEnumerable<IPropertyOwnerScopeItem>(() => { return new DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)); });
        }

        public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
        {
            // Except, Intersect and Union differ only in the scope meta passed, and they always
            // use LinkedWithOptions.Any as their option.
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
        {
            // Only LinkedWith forwards the caller's options to DynamicPropertyOwnerScope.Create.
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope, options);
        }

        /// <summary>
        /// Declared with new, so a call through a base-typed reference does not run this body.
        /// </summary>
        public new void Delete()
        {
            DeleteThis();
        }

        public bool Contains(IPropertyOwner propertyOwner)
        {
            // Membership is answered by the Execute call for ContainsByPropertyOwner, which
            // returns a bool.
            return ProxyClient.Execute<bool, IElementFactoryTable>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
        }

        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<IAppointedConcept, IElementFactoryTable>(this, Meta.IntfConceptAppointer.GetAppointedConceptByConcept, concept);
        }

        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept)
        {
            // Takes an appointed concept, not a concept, and returns its overlapped form as typed
            // by Execute.
            return ProxyClient.Execute<IOverlappedAppointedConcept, IElementFactoryTable>(this, Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept, appointedConcept);
        }

        public void AddCoreContractPropertySource(IContractPropertySource cps)
        {
            // The single-type Execute overload returns nothing, so adding or removing a core
            // source reports no result.
            ProxyClient.Execute<IElementFactoryTable>(this, Meta.ElementFactoryTable.AddCoreContractPropertySourceByCps, cps);
        }

        public void RemoveCoreContractPropertySource(IContractPropertySource cps)
        {
            ProxyClient.Execute<IElementFactoryTable>(this, Meta.ElementFactoryTable.RemoveCoreContractPropertySourceByCps, cps);
        }

        #endregion
        /// <summary>
        /// The base class is tried first, then ten members are checked in order and the first match
        /// assigns its field. The casts unbox strictly, so for Id the value must be a boxed Guid: a
        /// boxed string throws InvalidCastException, and null throws NullReferenceException. The
        /// same holds for the two bool fields. Returns false when no index matches.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;
            // ElementFactory and Prefix are the table's own members and match on the index alone,
            // while the rest match against Meta.ElementFactoryTable.
            if (Meta.ElementFactoryTable.ElementFactory.Match(index))
            {
                _elementFactory = (IElementFactory)value;
                return true;
            }
            else if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.ElementFactoryTable, index))
            {
                _superAppointer = (IConceptAppointer)value;
                return true;
            }
            else if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ElementFactoryTable, index))
            {
                _isReverseOrder = (bool)value;
                return true;
            }
            else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ElementFactoryTable, index))
            {
                _name = (string)value;
                return true;
            }
            else if (Meta.ElementFactoryTable.Prefix.Match(index))
            {
                _prefix = (string)value;
                return true;
            }
            else if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.ElementFactoryTable, index))
            {
                _absoluteCode = (string)value;
                return true;
            }
            else if (Meta.IntfAbleToHaveId.Id.Match(Meta.ElementFactoryTable, index))
            {
                _id = (Guid)value;
                return true;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.ElementFactoryTable, index))
            {
                _tableSettings = (IHierarchicalTableSettings)value;
                return true;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ElementFactoryTable, index))
            {
                _tableSettingsAreOverriddenForCurrentUser = (bool)value;
                return true;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.ElementFactoryTable, index))
            {
                _tableSettingsForCurrentUser = (IUserTableSettings)value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the four writable members are returned: IsReverseOrder, Name, Prefix and the
        /// override flag. Other indices give false after the base check.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;
            else if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ElementFactoryTable, index))
            {
                // Bool fields are boxed into value, so a caller receives them as object.
                value = _isReverseOrder;
                return true;
            }
            else if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.ElementFactoryTable, index))
            {
                value = _name;
                return true;
            }
            else if (Meta.ElementFactoryTable.Prefix.Match(index))
            {
                value = _prefix;
                return true;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.ElementFactoryTable, index))
            {
                value = _tableSettingsAreOverriddenForCurrentUser;
                return true;
            }
            return false;
        }
    }

    #endregion
}
