using System.Text.Json;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Xunit;

namespace Welletec.Polynom.Web.Api.Data.Tests;

public class ModelTests
{
    [Fact]
    public void PropertyOwner_RemovesOnlyThePropertiesOfTheGivenType()
    {
        var owner = new Classification.PropertyOwner();
        owner.Add(new Property { ObjectId = 7, DataType = PropertyDataType.String });
        owner.Add(new Property { ObjectId = 7, DataType = PropertyDataType.Integer });

        owner.Remove(PropertyDataType.String, 7);

        Assert.Equal(PropertyDataType.Integer, Assert.Single(owner.Properties).DataType);
    }

    [Fact]
    public void TableValue_GoesIntoTheTableList()
    {
        var values = new AblePropertyValues { TableProperties = new List<ITablePropertyValue>() };
        values.Add(JsonSerializer.Deserialize<TablePropertyValue>("{\"objectId\":3}")!);
        Assert.Single(values.TableProperties.Value);
    }
}
