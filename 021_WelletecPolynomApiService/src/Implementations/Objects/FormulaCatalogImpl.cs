/*
 * Exposes a formula catalog model object through the API layer. On top of the base catalog
 * behaviour it adds one operation that creates a formula group and one member collection that
 * lists the catalog's formula groups. Each override asks the base first and handles an index only
 * if the base declined it; an index that nobody matches returns false. GetValue, SetValue and
 * ProcessPropertyChangedEvent add nothing beyond the base.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    using Metadata.Meta;
    using Polynom.Common.Subscriptions;
    using Welletec.Polynom.Api;
    using Wrapper.FullMdm.Interfaces;
    using Internal;
    using Interfaces;
    using Collections;
    using Operations;
    using Metadata.Base;
    using Wrapper.FullMdm.Settings;
    using Wrapper.FullMdm.Model;

    internal class FormulaCatalogImpl : BaseCatalogImpl, IFormulaCatalogImpl
    {
        internal FormulaCatalogImpl(ObjectManager objectManager, IFormulaCatalog fullMdmFormulaCatalog) : base(objectManager, Meta.FormulaCatalog, fullMdmFormulaCatalog)
        {
            this.FormulaCatalog = fullMdmFormulaCatalog;
        }

        public IFormulaCatalog FormulaCatalog { get; }

        /// <summary>
        /// BaseGroupOwner and FormulaGroupOwner both return the same catalog object, each typed by
        /// one of the owner interfaces.
        /// </summary>
        public IBaseGroupOwner BaseGroupOwner
        {
            get
            {
                return this.FormulaCatalog;
            }
        }

        public IFormulaGroupOwner FormulaGroupOwner
        {
            get
            {
                return this.FormulaCatalog;
            }
        }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            // Parameters are read by position: name, then a nullable id, then the storage type,
            // which arrives as a byte and is cast to ObjectStorageType. The object manager
            // converts the created group into API object data before it is returned.
            if (Meta.FormulaCatalog.CreateFormulaGroupByNameAndIdAndStorageType.Match(index))
            {
                var name = operationImpl.GetParam<string>(0);
                var id = operationImpl.GetParam<System.Guid?>(1);
                var storageType = operationImpl.GetParam<byte>(2);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.FormulaCatalog.CreateFormulaGroup(name, id, (ObjectStorageType) storageType)));
            }

            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            if (Meta.IntfFormulaGroupOwner.FormulaGroups.Match(index))
            {
                // A new collection wrapper over the catalog's FormulaGroups is built for each
                // request with the caller's identifier, and the result of IsAlive is what this
                // method reports as handled.
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.FormulaCatalog.FormulaGroups, collectionId).IsAlive();
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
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

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }
    }
}
