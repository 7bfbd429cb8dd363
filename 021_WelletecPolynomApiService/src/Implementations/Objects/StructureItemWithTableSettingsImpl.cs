/*
 * Exposes a structure item's table settings to the API: reads and writes its attributes by
 * metadata index, builds the collection of users that have their own settings, maps model property
 * names to attribute metadata for change notifications, and runs the per-user get and create
 * operations. Each entry point returns true, or an alive flag, when it handled the index, and
 * false otherwise. Model objects are turned into API data by the object manager before they leave,
 * while the boolean attribute is passed through as is. The per-user operations reach the model by
 * method name through CallWrapper.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class StructureItemWithTableSettingsImpl
    {
        // Значения объекта. Get.
        internal static bool GetValue(
              IStructureItemWithTableSettingsImpl structureItemWithTableSettingsImpl
            , byte index
            , out object value
        )
        {
            var objManager = structureItemWithTableSettingsImpl.ObjectManager;
            var impl = structureItemWithTableSettingsImpl.StructureItemWithTableSettings;

            if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(index))
            {
                // Object-valued attributes are converted by the object manager; the boolean flag
                // below is returned raw.
                value = objManager.GetApiObjectData(impl.TableSettings);
                return true;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(index))
            {
                value = impl.TableSettingsAreOverriddenForCurrentUser;
                return true;
            }
            else if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(index))
            {
                value = objManager.GetApiObjectData(impl.TableSettingsForCurrentUser);
                return true;
            }
            // The out parameter must be set on every path, so an unknown index yields null
            // together with false.
            value = null;
            return false;
        }

        // Значения объекта. Set.
        internal static bool SetValue(
              IStructureItemWithTableSettingsImpl structureItemWithTableSettingsImpl
            , byte index
            , object value
        )
        {
            var objManager = structureItemWithTableSettingsImpl.ObjectManager;
            var impl = structureItemWithTableSettingsImpl.StructureItemWithTableSettings;

            // Only this flag is writable; every other index falls through to false.
            if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(index))
            {
                // Unboxing throws InvalidCastException when value is not a bool and
                // NullReferenceException when it is null.
                impl.TableSettingsAreOverriddenForCurrentUser = (bool)value;
                return true;
            }
            return false;
        }

        // Коллекции объекта.
        public static bool GetMemberCollection(
              AsyncOperationImpl operationImpl
            , IStructureItemWithTableSettingsImpl structureItem
            , byte index
            , ApiObjectIdentifier collectionId
        )
        {
            var objManager = operationImpl.ObjectManager;

            if (Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings.Match(index))
            {
                // The model's user collection is cast to IPublisher for the API collection's
                // constructor; the cast throws InvalidCastException if it does not implement that
                // interface.
                var collection = new UserCollectionImpl( objManager
                                                       , objManager.PropertiesModelRegistry
                                                       , structureItem
                                                       , (Welletec.Polynom.Common.Subscriptions.IPublisher)structureItem.StructureItemWithTableSettings.UsersWithOwnTableSettings
                                                       , collectionId);
                // Returns whether the new collection is alive, not the collection.
                return collection.IsAlive();
            }
            return false;
        }

        // Нотификация об изменении значения объекта. true - если нужна, иначе - false.
        internal static Metadata.Base.AttributeMeta OnProcessEvent(string propertyName)
        {
            // Only the two per-user attributes are mapped; TableSettings and any other name give
            // null.
            switch (propertyName)
            {
                case "TableSettingsForCurrentUser":
                    return Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser;

                case "TableSettingsAreOverriddenForCurrentUser":
                    return Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser;
            }
            return null;
        }
        public static bool ExecuteOperation(
              IStructureItemWithTableSettingsImpl structureItemWithTableSettingsImpl
            , SyncOverAsyncOperationImpl operationImpl
            , byte index
        )
        {
            if (Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser.Match(index))
            {
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
                var user = userImpl.User;
                // GetRoleUser is invoked by name on the wrapped model with the user as its
                // argument, and its result is typed only as object before conversion.
                var settings = structureItemWithTableSettingsImpl
                    .StructureItemWithTableSettings
                    .CallWrapper<object>("GetRoleUser", user);

                var objManager = structureItemWithTableSettingsImpl.ObjectManager;

                return operationImpl.ReturnResult(objManager.GetApiObjectData(settings));
            }
            else if (Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser.Match(index))
            {
                var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
                var user = userImpl.User;
                // Same call pattern with EnsureRoleUser; the result is converted and returned the
                // same way.
                var settings = structureItemWithTableSettingsImpl
                    .StructureItemWithTableSettings
                    .CallWrapper<object>("EnsureRoleUser", user);

                var objManager = structureItemWithTableSettingsImpl.ObjectManager;

                return operationImpl.ReturnResult(objManager.GetApiObjectData(settings));
            }
            // Reached when index matches neither per-user operation.
            return false;
        }
    }
}
