#pragma warning disable 1591

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Welletec.Polynom.Api;
    using Welletec.Polynom.Api.Metadata;
    using Welletec.Polynom.Api.Metadata.Base;
    using Welletec.Polynom.Api.Metadata.Metas;
    using Welletec.Polynom.Api.Service.Implementations.Collections;
    using Welletec.Polynom.Api.Service.Implementations.Interfaces;
    using Welletec.Polynom.Api.Service.Implementations.Operations;
    using Welletec.Polynom.Api.Service.Internal;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
    using Welletec.Polynom.Api;
    using Welletec.Polynom.Wrapper.FullMdm.Extensions.Model;
    using Welletec.Polynom.Wrapper.FullMdm.Extensions.Model.Representations;
    using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
    using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
    using Welletec.Polynom.Wrapper.Measurements;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
    using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
    using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Meta = Welletec.Polynom.Api.Metadata.Meta;

    internal abstract class ViewpointFactoryTableImpl : ModelObjectImpl, IViewpointFactoryTableImpl, IAbleToHaveIdImpl, IConceptAppointerImpl, IPropertyOwnerScopeImpl, IDeleteableApiObjectImpl
    {
        internal ViewpointFactoryTableImpl(
            ObjectManager objectManager,
            ApiObjectMeta apiObjectMeta,
            IViewpointFactoryTable fullMdmViewpointFactoryTable)
            : base(
                  objectManager,
                  apiObjectMeta,
                  fullMdmViewpointFactoryTable,
                  true)
        {
            this.ViewpointFactoryTable = fullMdmViewpointFactoryTable;
        }

        public IViewpointFactoryTable ViewpointFactoryTable { get; }

        public Welletec.Polynom.Api.IAbleToHaveId AbleToHaveId
        {
            get { return this.ViewpointFactoryTable; }
        }

        public IConceptAppointer ConceptAppointer
        {
            get { return this.ViewpointFactoryTable; }
        }

        public Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer ModelConceptAppointer { get; }

        public IDeleteableApiObject DeleteableApiObject
        {
            get { return this.ViewpointFactoryTable; }
        }

        public IPropertyOwnerScope PropertyOwnerScope
        {
            get { return this.ViewpointFactoryTable; }
        }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
            {
                ConceptImpl conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull("conceptImpl");
                var concept = conceptImpl?.Concept;
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.AddAppointedConcept(concept)));
            }

            if (Meta.Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
            {
                ConceptImpl conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull("conceptImpl");
                var concept = conceptImpl?.Concept;
                return operationImpl.ReturnResult(this.ViewpointFactoryTable.RemoveAppointedConcept(concept));
            }

            if (Meta.Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
            {
                ConceptImpl conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull("conceptImpl");
                var concept = conceptImpl?.Concept;
                return operationImpl.ReturnResult(this.ViewpointFactoryTable.RemoveConceptAndItsOwnRealizations(concept));
            }

            if (Meta.Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                this.ViewpointFactoryTable.Delete();
                return operationImpl.ReturnVoid();
            }

            if (Meta.Meta.ViewpointFactoryTable.CreateViewpointFactoryTableRow.Match(index))
            {
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(ViewpointFactoryTable.CreateViewpointFactoryTableRow()));
            }

            if (Meta.Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
            {
                ConceptImpl conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
                conceptImpl.EnsureValidOrNull("conceptImpl");
                var concept = conceptImpl?.Concept;
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.GetAppointedConcept(concept)));
            }

            if (Meta.Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(index))
            {
                AppointedConceptImpl appointedConceptImpl = operationImpl.GetParamImpl<AppointedConceptImpl>(0);
                appointedConceptImpl.EnsureValidOrNull("appointedConceptImpl");
                var appointedConcept = appointedConceptImpl?.AppointedConcept;
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.GetOverlappedAppointedConcept(appointedConcept)));
            }

            if (Meta.Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT.Match(index))
            {
                Int32 objectTypeInt32 = operationImpl.GetParam<Int32>(0);
                var type = this.ObjectManager.GetTypeFromObjectType((ObjectType)objectTypeInt32);
                var propertyOwners = this.ViewpointFactoryTable.GetType().GetMethods().First(x => x.Name == "GetEnumerable").MakeGenericMethod(type).Invoke(this.ViewpointFactoryTable, new object[0]);
                var result = this.ObjectManager.CreateScopeEnumerator(this.ViewpointFactoryTable.WrapperViewpointFactoryTable, (IEnumerable<IPropertyOwner>)propertyOwners);
                return operationImpl.ReturnResult(result.MoveNext());
            }

            if (Meta.Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT.Match(index))
            {
                Int32 objectTypeInt32 = operationImpl.GetParam<Int32>(0);
                // The scope's items are collected as any scope's (a generic ToCollection bound by reflection
                // on the in-process object fails to load, its type's constraint missing).
                var relationId = operationImpl.GetParam<ApiObjectIdentifier>(1);
                return operationImpl.ReturnResult(PropertyOwnerScopeImpl.CreateScopeCollection(this, (ObjectType)objectTypeInt32, relationId));
            }

            if (Meta.Meta.IntfPropertyOwnerScope.GetPropertyOwnerScopeItemsWithTypesTBySimplify.Match(index))
            {
                Boolean simplify = operationImpl.GetParam<Boolean>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.GetPropertyOwnerScopeItems<IPropertyOwner>(simplify)));
            }

            if (Meta.Meta.IntfPropertyOwnerScope.ExceptByScope.Match(index))
            {
                IPropertyOwnerScopeImpl scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (scopeImpl != null)
                {
                    scopeImpl.EnsureValidOrNull("scope");
                }

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.Except(scopeImpl?.PropertyOwnerScope)));
            }

            if (Meta.Meta.IntfPropertyOwnerScope.IntersectByScope.Match(index))
            {
                IPropertyOwnerScopeImpl scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (scopeImpl != null)
                {
                    scopeImpl.EnsureValidOrNull("scope");
                }

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.Intersect(scopeImpl?.PropertyOwnerScope)));
            }

            if (Meta.Meta.IntfPropertyOwnerScope.UnionByScope.Match(index))
            {
                IPropertyOwnerScopeImpl scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (scopeImpl != null)
                {
                    scopeImpl.EnsureValidOrNull("scope");
                }

                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.Union(scopeImpl?.PropertyOwnerScope)));
            }

            if (Meta.Meta.IntfPropertyOwnerScope.LinkedWithByScopeAndOptions.Match(index))
            {
                IPropertyOwnerScopeImpl scopeImpl = operationImpl.GetParamImpl<IPropertyOwnerScopeImpl>(0);
                if (scopeImpl != null)
                {
                    scopeImpl.EnsureValidOrNull("scope");
                }

                Int32 id = operationImpl.GetParam<Int32>(1);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.LinkedWith(scopeImpl?.PropertyOwnerScope, (LinkedWithOptions)id)));
            }

            if (Meta.Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner.Match(index))
            {
                IPropertyOwnerImpl propertyOwnerImpl = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
                if (propertyOwnerImpl != null)
                {
                    propertyOwnerImpl.EnsureValidOrNull("propertyOwner");
                }

                return operationImpl.ReturnResult(this.ViewpointFactoryTable.Contains(propertyOwnerImpl?.PropertyOwner));
            }

            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.Meta.ViewpointFactoryTable.ViewpointFactoryTableRows.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, ViewpointFactoryTable.ViewpointFactoryTableRows, collectionId).IsAlive();
            }

            if (Meta.Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.ViewpointFactoryTable.AppointedConcepts, collectionId).IsAlive();
            }

            if (Meta.Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.ViewpointFactoryTable.AllAppointedConcepts, collectionId).IsAlive();
            }

            if (Meta.Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.ViewpointFactoryTable.EffectiveAppointedConcepts, collectionId).IsAlive();
            }

            if (Meta.Meta.IntfConceptAppointer.Concepts.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.ViewpointFactoryTable.Concepts, collectionId).IsAlive();
            }

            if (Meta.Meta.IntfConceptAppointer.SubAppointers.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.ViewpointFactoryTable.SubAppointers, collectionId).IsAlive();
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.Meta.ViewpointFactoryTable.ElementFactoryTableRow.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.ElementFactoryTableRow);
                return true;
            }

            if (Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.ViewpointFactoryTable, index))
            {
                value = this.ViewpointFactoryTable.Id;
                return true;
            }

            if (Meta.Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.Meta.ViewpointFactoryTable, index))
            {
                value = this.ObjectManager.GetApiObjectData(this.ViewpointFactoryTable.SuperAppointer);
                return true;
            }

            if (Meta.Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.Meta.ViewpointFactoryTable, index))
            {
                value = this.ViewpointFactoryTable.IsReverseOrder;
                return true;
            }
            
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }

            if (Meta.Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.Meta.ViewpointFactoryTable, index))
            {
                var newValue = (Boolean)value;
                if (this.ViewpointFactoryTable.IsReverseOrder != newValue)
                {
                    this.ViewpointFactoryTable.IsReverseOrder = newValue;
                }

                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case "ElementFactoryTableRow":
                    this.EnqueuePropertyEvent(Meta.Meta.ViewpointFactoryTable.ElementFactoryTableRow);
                    break;
                case "Id":
                    this.EnqueuePropertyEvent(Meta.Meta.ViewpointFactoryTable, Meta.Meta.IntfAbleToHaveId.Id);
                    break;
                case "SuperAppointer":
                    this.EnqueuePropertyEvent(Meta.Meta.ViewpointFactoryTable, Meta.Meta.IntfConceptAppointer.SuperAppointer);
                    break;
                case "IsReverseOrder":
                    this.EnqueuePropertyEvent(Meta.Meta.ViewpointFactoryTable, Meta.Meta.IntfConceptAppointer.IsReverseOrder);
                    break;
            }
        }
    }
}

#pragma warning restore 1591
