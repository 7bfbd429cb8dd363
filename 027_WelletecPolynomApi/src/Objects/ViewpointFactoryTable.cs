/*
 * Client-side proxy for a viewpoint factory table. Every property passes its backing field by ref
 * to RequestData or EnsureManagedCollection, together with a meta descriptor naming the remote
 * member. Every operation is forwarded through ProxyClient.Execute-style calls, with this object
 * as the target. SetValue and GetValue map a byte member index onto those backing fields so the
 * ApiObject base can push values in or read them out. The scope operations build
 * DynamicPropertyOwnerScope instances that combine this table with another scope.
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
    /// <summary>
    /// Abstract, so only derived classes can be instantiated; the protected constructor just hands
    /// the meta and object id to ApiObject.
    /// </summary>
    internal abstract class ViewpointFactoryTable : ApiObject, IViewpointFactoryTable
    {
        /// <summary>
        /// Backing fields are written only through ref by the data helpers, by the IsReverseOrder
        /// setter, or by SetValue; SetValue covers just the element row, id, super appointer and
        /// reverse-order flag, not the collection fields.
        /// </summary>
        private IElementFactoryTableRow _elementFactoryTableRow;
        private ManagedApiCollection _viewpointFactoryTableRows;
        private Guid _id;
        private ManagedApiCollection _appointedConcepts;
        private ManagedApiCollection _allAppointedConcepts;
        private ManagedApiCollection _effectiveAppointedConcepts;
        private ManagedApiCollection _concepts;
        private IConceptAppointer _superAppointer;
        private ManagedApiCollection _subAppointers;
        private bool _isReverseOrder;

        #region Construction

        protected ViewpointFactoryTable(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
        }

        #endregion

        #region IViewpointFactoryTable Members

        /// <summary>
        /// Uses the one-argument RequestData form because the descriptor belongs to
        /// ViewpointFactoryTable itself, matching the one-argument Match in SetValue.
        /// </summary>
        public IElementFactoryTableRow ElementFactoryTableRow => RequestData(Meta.ViewpointFactoryTable.ElementFactoryTableRow, ref _elementFactoryTableRow);

        public IApiReadOnlyCollection<IViewpointFactoryTableRow> ViewpointFactoryTableRows => 
            EnsureManagedCollection<IViewpointFactoryTableRow>(Meta.ViewpointFactoryTable.ViewpointFactoryTableRows, ref _viewpointFactoryTableRows);

        #endregion

        #region IAbleToHaveId Members

        /// <summary>
        /// Interface-member descriptors are paired with Meta.ViewpointFactoryTable here, the same
        /// pairing SetValue uses to recognise the Id index.
        /// </summary>
        public Guid Id => RequestData(Meta.ViewpointFactoryTable, Meta.IntfAbleToHaveId.Id, ref _id);

        #endregion

        #region IConceptAppointer Members

        public IApiReadOnlyCollection<IAppointedConcept> AppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AppointedConcepts, ref _appointedConcepts);

        public IApiReadOnlyCollection<IAppointedConcept> AllAppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.AllAppointedConcepts, ref _allAppointedConcepts);

        public IApiReadOnlyCollection<IAppointedConcept> EffectiveAppointedConcepts => EnsureManagedCollection<IAppointedConcept>(Meta.IntfConceptAppointer.EffectiveAppointedConcepts, ref _effectiveAppointedConcepts);

        public IApiReadOnlyCollection<IConcept> Concepts => EnsureManagedCollection<IConcept>(Meta.IntfConceptAppointer.Concepts, ref _concepts);

        public IConceptAppointer SuperAppointer => RequestData(Meta.ViewpointFactoryTable, Meta.IntfConceptAppointer.SuperAppointer, ref _superAppointer);

        public IApiReadOnlyCollection<IConceptAppointer> SubAppointers => EnsureManagedCollection<IConceptAppointer>(Meta.IntfConceptAppointer.SubAppointers, ref _subAppointers);

        public bool IsReverseOrder
        {
            get => RequestData(Meta.ViewpointFactoryTable, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder);
            // The setter goes through SendData with the same descriptor pair as the getter and the
            // ref field, rather than assigning _isReverseOrder directly.
            set => SendData(Meta.ViewpointFactoryTable, Meta.IntfConceptAppointer.IsReverseOrder, ref _isReverseOrder, value);
        }

        public IAppointedConcept AddAppointedConcept(IConcept concept)
        {
            // The first generic argument is the result type and the second is the interface this
            // object is sent as; the concept is passed as the call's argument.
            return ProxyClient.Execute<IAppointedConcept, IViewpointFactoryTable>(this, Meta.IntfConceptAppointer.AddAppointedConceptByConcept, concept);
        }

        public bool RemoveAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<bool, IViewpointFactoryTable>(this, Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept, concept);
        }

        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            return ProxyClient.Execute<bool, IViewpointFactoryTable>(this, Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept, concept);
        }

        #endregion

        #region IDeleteableApiObject Members

        public void Delete()
        {
            // Deletion is delegated entirely to the base DeleteThis.
            DeleteThis();
        }

        #endregion

        #region IViewpointFactoryTable Members

        public IViewpointFactoryTableRow CreateViewpointFactoryTableRow()
        {
            return ProxyClient.Execute<IViewpointFactoryTableRow, IViewpointFactoryTable>(this, Meta.ViewpointFactoryTable.CreateViewpointFactoryTableRow);
        }

        #endregion

        #region IConceptAppointer Members

        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            return ProxyClient.Execute<IAppointedConcept, IViewpointFactoryTable>(this, Meta.IntfConceptAppointer.GetAppointedConceptByConcept, concept);
        }

        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept appointedConcept)
        {
            return ProxyClient.Execute<IOverlappedAppointedConcept, IViewpointFactoryTable>(this, Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept, appointedConcept);
        }

        #endregion

        #region IPropertyOwnerScope Members
        /// <summary>
        /// T is turned into an API object type code and cast to int. The ExecuteApiDataCollection
        /// call sits inside the factory lambda, so no remote collection request is made when this
        /// method returns, only when DirectEnumerable invokes the factory.
        /// </summary>
        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            var objectType = (int) ProxyClient.GetApiObjectType(typeof(T));

            return new DirectEnumerable<T>(
                () => new DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, IViewpointFactoryTable>
                    (this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT, objectType))
            );
        }

        /// <summary>
        /// Unlike GetEnumerable, this issues the ExecuteCollection call immediately and returns its
        /// result.
        /// </summary>
        public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
        {
            var objectType = (int) ProxyClient.GetApiObjectType(typeof(T));
            return ProxyClient.ExecuteCollection<T, IViewpointFactoryTable>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
        {
            // Here the type code is passed on uncast to CreatePropertyOwnerScopeItemsEnumerator,
            // together with the simplify flag. As in GetEnumerable, that call runs only when the
            // enumerator factory is invoked.
            var objectType = ProxyClient.GetApiObjectType(typeof(T));

            return new DirectEnumerable<IPropertyOwnerScopeItem>(() => new DirectEnumerator<IPropertyOwnerScopeItem>
                (ProxyClient,
                    ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType))
            );
        }

        public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
        {
            // Except, Intersect and Union differ only in the meta descriptor and always pass
            // LinkedWithOptions.Any. Only LinkedWith forwards caller-supplied options.
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope,
                LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope,
                LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope,
                LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope,
                options);
        }

        public bool Contains(IPropertyOwner propertyOwner)
        {
            return ProxyClient.Execute<bool, IViewpointFactoryTable>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner, propertyOwner);
        }
        #endregion

        #region SetValue Block
        /// <summary>
        /// Returns true once some handler claims the index: the base first, then each descriptor in
        /// turn. Returns false when none matches. Collection members are not assignable here. A
        /// value of the wrong type throws on the cast, and unboxing null into Guid or bool throws
        /// NullReferenceException.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            // The table's own member is matched by index alone, while interface members below are
            // matched in the context of Meta.ViewpointFactoryTable.
            if (Meta.ViewpointFactoryTable.ElementFactoryTableRow.Match(index))
            {
                _elementFactoryTableRow = (IElementFactoryTableRow)value;
                return true;
            }

            if (Meta.IntfAbleToHaveId.Id.Match(Meta.ViewpointFactoryTable, index))
            {
                _id = (Guid)value;
                return true;
            }

            if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.ViewpointFactoryTable, index))
            {
                _superAppointer = (IConceptAppointer)value;
                return true;
            }

            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointFactoryTable, index))
            {
                _isReverseOrder = (bool)value;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Apart from what the base handles, only IsReverseOrder can be read back by index. On the
        /// false path, value keeps whatever base.GetValue assigned.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.ViewpointFactoryTable, index))
            {
                value = _isReverseOrder;
                return true;
            }

            return false;
        }
        #endregion
    }
}
