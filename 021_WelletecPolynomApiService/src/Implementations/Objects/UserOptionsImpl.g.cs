using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class UserOptionsImpl : ModelObjectImpl, Api.Service.Implementations.Interfaces.IUserOptionsImpl
    {
        internal UserOptionsImpl(Internal.ObjectManager objectManager, Welletec.Polynom.Api.IUserOptions fullMdmUserOptions): 
            base(objectManager, Metadata.Meta.Meta.UserOptions, fullMdmUserOptions, true)
        {
            UserOptions = fullMdmUserOptions;
        }
        
        public Welletec.Polynom.Api.IUserOptions UserOptions { get; }

        public override bool ExecuteOperation(Operations.SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;
            if (Metadata.Meta.Meta.UserOptions.GetFavoritesTreeByOptions.Match(index))
            {
                int options = operationImpl.GetParam<int>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.UserOptions.GetFavoritesTree((Welletec.Polynom.Api.FavoritesTreeOptions)options)));
            }
            if (Metadata.Meta.Meta.UserOptions.CreateStoredConditionByNameAndComplexConditionAndOwnerScope.Match(index))
            {
                string name = operationImpl.GetParam<string>(0);
                var complexConditionImpl = operationImpl.GetParamImpl<ComplexConditionImpl>(1);
                complexConditionImpl.EnsureValidOrNull(nameof(complexConditionImpl));
                var complexCondition = complexConditionImpl?.ComplexCondition;
                var ownerScopeImpl = operationImpl.GetParamImpl<Implementations.Interfaces.IPropertyOwnerScopeImpl>(2);
                ownerScopeImpl?.EnsureValidOrNull("ownerScope");
                var ownerScope = ownerScopeImpl == null ? default : ownerScopeImpl.PropertyOwnerScope;
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.UserOptions.CreateStoredCondition(name, complexCondition, ownerScope)));
            }
            if (Metadata.Meta.Meta.UserOptions.PushRecentByAbleToBeRecent.Match(index))
            {
                var ableToBeRecentImpl = operationImpl.GetParamImpl<Implementations.Interfaces.IAbleToBeRecentImpl>(0);
                ableToBeRecentImpl?.EnsureValidOrNull("ableToBeRecent");
                var ableToBeRecent = ableToBeRecentImpl == null ? default : ableToBeRecentImpl.AbleToBeRecent;
                this.UserOptions.PushRecent(ableToBeRecent);
                return operationImpl.ReturnVoid();
            }
            if (Metadata.Meta.Meta.UserOptions.RemoveRecentByAbleToBeRecent.Match(index))
            {
                var ableToBeRecentImpl = operationImpl.GetParamImpl<Implementations.Interfaces.IAbleToBeRecentImpl>(0);
                ableToBeRecentImpl?.EnsureValidOrNull("ableToBeRecent");
                var ableToBeRecent = ableToBeRecentImpl == null ? default : ableToBeRecentImpl.AbleToBeRecent;
                return operationImpl.ReturnResult(this.UserOptions.RemoveRecent(ableToBeRecent));
            }
            return false;
        }

        public override bool GetMemberCollection(Operations.AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;
            if (Metadata.Meta.Meta.UserOptions.Recent.Match(index))
            {
                return new Collections.CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, this.UserOptions.Recent, collectionId).IsAlive();
            }
            if (Metadata.Meta.Meta.UserOptions.StoredConditions.Match(index))
            {
                return new Collections.CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, this.UserOptions.StoredConditions, collectionId).IsAlive();
            }
            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;
            if (Metadata.Meta.Meta.UserOptions.UserNotificationOptions.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.UserOptions.UserNotificationOptions);
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ViewApplicableOnly.Match(index))
            {
                value = this.UserOptions.ViewApplicableOnly;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ObjectsAutoSave.Match(index))
            {
                value = this.UserOptions.ObjectsAutoSave;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspAutoConjuration.Match(index))
            {
                value = this.UserOptions.IspAutoConjuration;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspAutoDimensionByGeometry.Match(index))
            {
                value = this.UserOptions.IspAutoDimensionByGeometry;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspChangeMaterialMsg.Match(index))
            {
                value = this.UserOptions.IspChangeMaterialMsg;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspRestoreSelect.Match(index))
            {
                value = this.UserOptions.IspRestoreSelect;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspPosLeader3D.Match(index))
            {
                value = this.UserOptions.IspPosLeader3D;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspCreateSpcObject.Match(index))
            {
                value = this.UserOptions.IspCreateSpcObject;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspEditSpcObject.Match(index))
            {
                value = this.UserOptions.IspEditSpcObject;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspOpenAutoSize.Match(index))
            {
                value = this.UserOptions.IspOpenAutoSize;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspSpcRefresh.Match(index))
            {
                value = this.UserOptions.IspSpcRefresh;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.OpenAllPartSizes.Match(index))
            {
                value = this.UserOptions.OpenAllPartSizes;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspStartUpLocation.Match(index))
            {
                value = this.UserOptions.IspStartUpLocation;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImStartUpLocation.Match(index))
            {
                value = this.UserOptions.ImStartUpLocation;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImSelectionMethod.Match(index))
            {
                value = this.UserOptions.ImSelectionMethod;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImLastSelectedMaxCount.Match(index))
            {
                value = this.UserOptions.ImLastSelectedMaxCount;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImDensityCheck.Match(index))
            {
                value = this.UserOptions.ImDensityCheck;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImHatchCheck.Match(index))
            {
                value = this.UserOptions.ImHatchCheck;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImLockStampEditing.Match(index))
            {
                value = this.UserOptions.ImLockStampEditing;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImShowMainWindow.Match(index))
            {
                value = this.UserOptions.ImShowMainWindow;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImApplyColor.Match(index))
            {
                value = (int)this.UserOptions.ImApplyColor;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ClientColorHighlight.Match(index))
            {
                value = (int)this.UserOptions.ClientColorHighlight;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ClientColorTheme.Match(index))
            {
                value = (int)this.UserOptions.ClientColorTheme;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.DefaultGroupDisplayMode.Match(index))
            {
                value = (int)this.UserOptions.DefaultGroupDisplayMode;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.FastSearchStartSymbolsCount.Match(index))
            {
                value = this.UserOptions.FastSearchStartSymbolsCount;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.FavoritesCatalog.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.UserOptions.FavoritesCatalog);
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.AdditionalUserOptions.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.UserOptions.AdditionalUserOptions);
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.RestrictedListUserOptions.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.UserOptions.RestrictedListUserOptions);
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ViewGroupsWithElementsOnly.Match(index))
            {
                value = this.UserOptions.ViewGroupsWithElementsOnly;
                return true;
            }
            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;
            if (Metadata.Meta.Meta.UserOptions.ViewApplicableOnly.Match(index))
            {
                var currentValue = this.UserOptions.ViewApplicableOnly;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.ViewApplicableOnly = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ObjectsAutoSave.Match(index))
            {
                var currentValue = this.UserOptions.ObjectsAutoSave;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.ObjectsAutoSave = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspAutoConjuration.Match(index))
            {
                var currentValue = this.UserOptions.IspAutoConjuration;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspAutoConjuration = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspAutoDimensionByGeometry.Match(index))
            {
                var currentValue = this.UserOptions.IspAutoDimensionByGeometry;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspAutoDimensionByGeometry = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspChangeMaterialMsg.Match(index))
            {
                var currentValue = this.UserOptions.IspChangeMaterialMsg;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspChangeMaterialMsg = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspRestoreSelect.Match(index))
            {
                var currentValue = this.UserOptions.IspRestoreSelect;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspRestoreSelect = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspPosLeader3D.Match(index))
            {
                var currentValue = this.UserOptions.IspPosLeader3D;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspPosLeader3D = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspCreateSpcObject.Match(index))
            {
                var currentValue = this.UserOptions.IspCreateSpcObject;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspCreateSpcObject = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspEditSpcObject.Match(index))
            {
                var currentValue = this.UserOptions.IspEditSpcObject;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspEditSpcObject = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspOpenAutoSize.Match(index))
            {
                var currentValue = this.UserOptions.IspOpenAutoSize;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspOpenAutoSize = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspSpcRefresh.Match(index))
            {
                var currentValue = this.UserOptions.IspSpcRefresh;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.IspSpcRefresh = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.OpenAllPartSizes.Match(index))
            {
                var currentValue = this.UserOptions.OpenAllPartSizes;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.OpenAllPartSizes = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.IspStartUpLocation.Match(index))
            {
                var currentValue = this.UserOptions.IspStartUpLocation;
                var newValue = (string)value;
                if (currentValue != newValue)
                    this.UserOptions.IspStartUpLocation = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImStartUpLocation.Match(index))
            {
                var currentValue = this.UserOptions.ImStartUpLocation;
                var newValue = (string)value;
                if (currentValue != newValue)
                    this.UserOptions.ImStartUpLocation = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImSelectionMethod.Match(index))
            {
                var currentValue = this.UserOptions.ImSelectionMethod;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.ImSelectionMethod = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImLastSelectedMaxCount.Match(index))
            {
                var currentValue = this.UserOptions.ImLastSelectedMaxCount;
                var newValue = (int)value;
                if (currentValue != newValue)
                    this.UserOptions.ImLastSelectedMaxCount = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImDensityCheck.Match(index))
            {
                var currentValue = this.UserOptions.ImDensityCheck;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.ImDensityCheck = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImHatchCheck.Match(index))
            {
                var currentValue = this.UserOptions.ImHatchCheck;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.ImHatchCheck = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImLockStampEditing.Match(index))
            {
                var currentValue = this.UserOptions.ImLockStampEditing;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.ImLockStampEditing = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImShowMainWindow.Match(index))
            {
                var currentValue = this.UserOptions.ImShowMainWindow;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.ImShowMainWindow = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ImApplyColor.Match(index))
            {
                var currentValue = this.UserOptions.ImApplyColor;
                var newValue = (Welletec.Polynom.Api.ApplyColor)value;
                if (currentValue != newValue)
                    this.UserOptions.ImApplyColor = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ClientColorHighlight.Match(index))
            {
                var currentValue = this.UserOptions.ClientColorHighlight;
                var newValue = (Welletec.Polynom.Api.ColorHighlight)value;
                if (currentValue != newValue)
                    this.UserOptions.ClientColorHighlight = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ClientColorTheme.Match(index))
            {
                var currentValue = this.UserOptions.ClientColorTheme;
                var newValue = (Welletec.Polynom.Api.ColorTheme)value;
                if (currentValue != newValue)
                    this.UserOptions.ClientColorTheme = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.DefaultGroupDisplayMode.Match(index))
            {
                var currentValue = this.UserOptions.DefaultGroupDisplayMode;
                var newValue = (Welletec.Polynom.Api.GroupDisplayMode)value;
                if (currentValue != newValue)
                    this.UserOptions.DefaultGroupDisplayMode = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.FastSearchStartSymbolsCount.Match(index))
            {
                var currentValue = this.UserOptions.FastSearchStartSymbolsCount;
                var newValue = (int)value;
                if (currentValue != newValue)
                    this.UserOptions.FastSearchStartSymbolsCount = newValue;
                return true;
            }
            if (Metadata.Meta.Meta.UserOptions.ViewGroupsWithElementsOnly.Match(index))
            {
                var currentValue = this.UserOptions.ViewGroupsWithElementsOnly;
                var newValue = (bool)value;
                if (currentValue != newValue)
                    this.UserOptions.ViewGroupsWithElementsOnly = newValue;
                return true;
            }
            return false;
        }

        protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                case nameof(UserOptions.UserNotificationOptions):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.UserNotificationOptions);
                    break;
                case nameof(UserOptions.ViewApplicableOnly):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ViewApplicableOnly);
                    break;
                case nameof(UserOptions.ObjectsAutoSave):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ObjectsAutoSave);
                    break;
                case nameof(UserOptions.IspAutoConjuration):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspAutoConjuration);
                    break;
                case nameof(UserOptions.IspAutoDimensionByGeometry):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspAutoDimensionByGeometry);
                    break;
                case nameof(UserOptions.IspChangeMaterialMsg):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspChangeMaterialMsg);
                    break;
                case nameof(UserOptions.IspRestoreSelect):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspRestoreSelect);
                    break;
                case nameof(UserOptions.IspPosLeader3D):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspPosLeader3D);
                    break;
                case nameof(UserOptions.IspCreateSpcObject):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspCreateSpcObject);
                    break;
                case nameof(UserOptions.IspEditSpcObject):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspEditSpcObject);
                    break;
                case nameof(UserOptions.IspOpenAutoSize):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspOpenAutoSize);
                    break;
                case nameof(UserOptions.IspSpcRefresh):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspSpcRefresh);
                    break;
                case nameof(UserOptions.OpenAllPartSizes):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.OpenAllPartSizes);
                    break;
                case nameof(UserOptions.IspStartUpLocation):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.IspStartUpLocation);
                    break;
                case nameof(UserOptions.ImStartUpLocation):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ImStartUpLocation);
                    break;
                case nameof(UserOptions.ImSelectionMethod):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ImSelectionMethod);
                    break;
                case nameof(UserOptions.ImLastSelectedMaxCount):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ImLastSelectedMaxCount);
                    break;
                case nameof(UserOptions.ImDensityCheck):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ImDensityCheck);
                    break;
                case nameof(UserOptions.ImHatchCheck):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ImHatchCheck);
                    break;
                case nameof(UserOptions.ImLockStampEditing):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ImLockStampEditing);
                    break;
                case nameof(UserOptions.ImShowMainWindow):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ImShowMainWindow);
                    break;
                case nameof(UserOptions.ImApplyColor):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ImApplyColor);
                    break;
                case nameof(UserOptions.ClientColorHighlight):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ClientColorHighlight);
                    break;
                case nameof(UserOptions.ClientColorTheme):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ClientColorTheme);
                    break;
                case nameof(UserOptions.DefaultGroupDisplayMode):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.DefaultGroupDisplayMode);
                    break;
                case nameof(UserOptions.FastSearchStartSymbolsCount):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.FastSearchStartSymbolsCount);
                    break;
                case nameof(UserOptions.FavoritesCatalog):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.FavoritesCatalog);
                    break;
                case nameof(UserOptions.AdditionalUserOptions):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.AdditionalUserOptions);
                    break;
                case nameof(UserOptions.RestrictedListUserOptions):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.RestrictedListUserOptions);
                    break;
                case nameof(UserOptions.ViewGroupsWithElementsOnly):
                    this.EnqueuePropertyEvent(Metadata.Meta.Meta.UserOptions.ViewGroupsWithElementsOnly);
                    break;
            }
        }
    }
}
