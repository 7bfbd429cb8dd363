/*
 * Byte tags for each kind of value in the API's data contract: scalars, arrays, events, objects
 * and fault markers. Implicit runs follow explicit values, so a member's position does not show
 * its code. The byte base keeps every code within 0–255, and a new member given a taken code would
 * share it with an existing one.
 */
namespace Welletec.Polynom.Api.DataContract
{
    public enum ApiDataType : byte
    {
        Null = 0,
        ApiObjectData,
        EndOfApiObjectData,
        ApiObjectAttribute,
        DoubleValueData,
        OpticValueData,
        /// <summary>
        /// The value structs use codes 50 through 56, outside the running implicit sequence.
        /// </summary>
        DateTimeValueData = 50,
        ApiPropValueData = 51,
        EnumBoolItemData = 52,
        EnumDoubleItemData = 53,
        EnumIntItemData = 54,
        EnumStringItemData = 55,
        EnumItemData = 56,
        /// <summary>
        /// Restarts at 6 after OpticValueData (5); this run reaches KeyValuePair at 23.
        /// </summary>
        SessionDefinition = 6,
        ApiResponse,        
        PropertyType,
        Color,
        Int,
        Double,
        DateTime,
        String,
        Ushort,
        Guid,
        Byte,
        Ulong,
        Bool,
        Long,
        Char,
        ObjectType,
        ApiObjectIdentifier,
        KeyValuePair,
        ClientConnectionInfo = 25,
        UserAccount,
        PasswordHash,
        ArrayOfObject = 30,
        ArrayOfApiObjectAttribute,
        ArrayOfApiObjectData,
        ArrayOfInt,
        ArrayOfDouble,
        ArrayOfString,
        ArrayOfGuid,
        ArrayOfByte,
        ArrayOfApiEvent,
        ArrayOfSessionDefinition,
        ArrayOfUserFromSqlData = 42,
        ArrayOfApiObjectIdentifier = 43,
        ArrayOfUserAccounts = 44,
        CollectionApiEvent = 60,
        CallbackApiEvent,
        ObjectStateApiEvent,
        PropertyApiEvent,
        AsyncOperationApiEvent,
        UserFromSqlData = 80,
        ApiDataCollection = 81,
        Dictionary = 90,
        FaultException = 254,
        FaultExceptionT = 255
    }
}
