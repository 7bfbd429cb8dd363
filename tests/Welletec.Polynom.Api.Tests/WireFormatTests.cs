using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;
using Xunit;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Tests;

/// <summary>
/// Calls and objects travel to the application server as ApiObjectData written by
/// ApiDataSerializer; the member numbers come from the metadata.
/// </summary>
public class WireFormatTests
{
    [Fact]
    public void OperationCall_SurvivesTheWireFormat()
    {
        var operation = Meta.Session.GetCollectionCount;
        var call = new ApiObjectData(ObjectType.SyncOverAsyncOperation, new ApiObjectIdentifier(ObjectType.Session, 7),
            new object[] { "storage", 5 }, operation.Index, (byte)operation.Options);

        var read = (ApiObjectData)ApiDataSerializer.Deserialize(ApiDataSerializer.Serialize(call));

        Assert.Equal(ObjectType.SyncOverAsyncOperation, read.ObjectType);
        Assert.Equal(new ApiObjectIdentifier(ObjectType.Session, 7), read.Identifier);
        Assert.Equal(operation.Index, read.OperationIndex);
        Assert.Equal(new object[] { "storage", 5 }, read.Parameters);
        Assert.Same(operation, Meta.GetMemberMeta(operation.Uid));
    }

    [Fact]
    public void ObjectData_KeepsAttributesAndPackedObjectInfo()
    {
        var info = ApiObjectData.GetObjectInfo(ObjectStorageType.Transient, ObjectState.Modified);
        var data = new ApiObjectData(ObjectType.Element, new ApiObjectIdentifier(ObjectType.Element, 42),
            attributes: new[] { new ApiObjectAttribute(Meta.IntfAbleToHaveName.Name.Index, "Bolt M8") }, objectInfo: info);

        var read = (ApiObjectData)ApiDataSerializer.Deserialize(ApiDataSerializer.Serialize(data));

        Assert.Equal(ObjectState.Modified, read.State);
        Assert.Equal(ObjectStorageType.Transient, ApiObjectData.GetObjectStorageType(read.ObjectInfo));
        var attribute = Assert.Single(read.Attributes);
        Assert.Equal("Bolt M8", attribute.Value);
    }
}
