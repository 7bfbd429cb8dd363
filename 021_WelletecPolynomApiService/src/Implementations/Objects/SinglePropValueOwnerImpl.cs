/*
 * Handles the single property-value owner's one operation, returning its property definition as
 * API object data; any other index yields false.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    static internal class SinglePropValueOwnerImpl
    {
        // Операции объекта.
        public static bool ExecuteOperation(
              ISinglePropValueOwnerImpl ownerImpl
            , SyncOverAsyncOperationImpl operationImpl
            , byte index
        )
        {
            if (Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition.Match(index))
            {
                // The definition comes from the owner implementation itself and is converted by
                // its object manager.
                return operationImpl.ReturnResult(ownerImpl.ObjectManager.GetApiObjectData(ownerImpl.GetPropertyDefinition()));
            }

            // Reached when index is not this interface's operation.
            return false; 
        }

    }

}
