/*
 * Exposes a formula group model object through the API layer. Operations arrive as metadata
 * indexes and are checked in turn against move, move check, create subgroup, create formula and
 * delete, with parameters read by position from the operation. Member collections give the group's
 * subgroups and its formulas, the parent group can be read, and the name can be written. Every
 * override consults the base first, so base members take precedence over the checks here.
 * ParentGroup changes reported by the model become queued property events.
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

    internal class FormulaGroupImpl : BaseGroupImpl, IFormulaGroupImpl
    {
        internal FormulaGroupImpl(ObjectManager objectManager, IFormulaGroup fullMdmFormulaGroup) : base(objectManager, Meta.FormulaGroup, fullMdmFormulaGroup)
        {
            this.FormulaGroup = fullMdmFormulaGroup;
        }

        public IFormulaGroup FormulaGroup { get; }

        /// <summary>
        /// BaseGroupOwner, DeleteableApiObject and FormulaGroupOwner all return this same group,
        /// each typed by one interface through which the group is used.
        /// </summary>
        public IBaseGroupOwner BaseGroupOwner
        {
            get
            {
                return this.FormulaGroup;
            }
        }

        public IDeleteableApiObject DeleteableApiObject
        {
            get
            {
                return this.FormulaGroup;
            }
        }

        public IFormulaGroupOwner FormulaGroupOwner
        {
            get
            {
                return this.FormulaGroup;
            }
        }

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
            {
                return true;
            }

            if (Meta.FormulaGroup.MoveToByDestinationGroupOwner.Match(index))
            {
                // The destination is resolved to its implementation object. When it is null,
                // validation is skipped and null is passed to MoveTo; when it is not null, it is
                // checked with EnsureValidOrNull under the parameter's name before its owner is
                // taken.
                var destinationGroupOwner = operationImpl.GetParamImpl<IFormulaGroupOwnerImpl>(0);
                destinationGroupOwner?.EnsureValidOrNull("destinationGroupOwner");
                this.FormulaGroup.MoveTo(destinationGroupOwner?.FormulaGroupOwner);
                return operationImpl.ReturnVoid();
            }

            if (Meta.FormulaGroup.CanMoveToByDestinationGroupOwner.Match(index))
            {
                // Handles its parameter the same way as the move, but returns the result of
                // CanMoveTo and changes nothing.
                var destinationGroupOwner = operationImpl.GetParamImpl<IFormulaGroupOwnerImpl>(0);
                destinationGroupOwner?.EnsureValidOrNull("destinationGroupOwner");
                return operationImpl.ReturnResult(this.FormulaGroup.CanMoveTo(destinationGroupOwner?.FormulaGroupOwner));
            }

            // Uses the same parameter order and conversion as the catalog's group creation: name,
            // nullable id, and a storage type byte cast to ObjectStorageType.
            if (Meta.FormulaGroup.CreateFormulaGroupByNameAndIdAndStorageType.Match(index))
            {
                var name = operationImpl.GetParam<string>(0);
                var id = operationImpl.GetParam<System.Guid?>(1);
                var storageType = operationImpl.GetParam<byte>(2);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.FormulaGroup.CreateFormulaGroup(name, id, (ObjectStorageType) storageType)));
            }

            // Takes six positional parameters: name, body, code, description, nullable id and
            // storage type. The new formula is returned as API object data built by the object
            // manager.
            if (Meta.FormulaGroup.CreateFormulaByNameAndBodyAndCodeAndDescriptionAndIdAndStorageType.Match(index))
            {
                var name = operationImpl.GetParam<string>(0);
                var body = operationImpl.GetParam<string>(1);
                var code = operationImpl.GetParam<string>(2);
                var description = operationImpl.GetParam<string>(3);
                var id = operationImpl.GetParam<System.Guid?>(4);
                var storageType = operationImpl.GetParam<byte>(5);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.FormulaGroup.CreateFormula(name, body, code, description, id, (ObjectStorageType) storageType)));
            }

            // Takes no parameters and returns void once the model has deleted the group.
            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                this.FormulaGroup.Delete();
                return operationImpl.ReturnVoid();
            }

            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
            {
                return true;
            }

            // Both collections are built new for each request with the caller's identifier:
            // FormulaGroups lists the subgroups and Formulas lists the formulas in this group.
            if (Meta.IntfFormulaGroupOwner.FormulaGroups.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.FormulaGroup.FormulaGroups, collectionId).IsAlive();
            }

            if (Meta.FormulaGroup.Formulas.Match(index))
            {
                return new CollectionImpl(this.ObjectManager, this.ObjectManager.PropertiesModelRegistry, this, this.FormulaGroup.Formulas, collectionId).IsAlive();
            }

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }

            if (Meta.FormulaGroup.ParentGroup.Match(index))
            {
                // The parent group is converted to API object data rather than being returned as
                // the model object.
                value = this.ObjectManager.GetApiObjectData(this.FormulaGroup.ParentGroup);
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

            // Name is matched through the interface metadata for FormulaGroup. A value that is not
            // a string makes the cast throw. The model is written only when the new string differs
            // from the current name, so setting the same name changes nothing but still reports
            // the index as handled.
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.FormulaGroup, index))
            {
                var oldStringValue = this.FormulaGroup.Name;
                var stringValue = (string) value;
                if (oldStringValue != stringValue)
                {
                    this.FormulaGroup.Name = stringValue;
                }

                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only ParentGroup changes become events here; all other names are left to the base.
            switch (propertyName)
            {
                case nameof(this.FormulaGroup.ParentGroup):
                    this.EnqueuePropertyEvent(Meta.FormulaGroup.ParentGroup);
                    break;
            }
        }
    }
}
