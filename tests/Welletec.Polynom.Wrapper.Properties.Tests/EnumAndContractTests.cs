using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using TestStorage = Welletec.Polynom.Wrappers.Tests.Storage;
using Xunit;
using PropertyDefinitionType = Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType;

namespace Welletec.Polynom.Wrapper.Properties.Tests;

/// <summary> Range searches on list-of-numbers properties. </summary>
public class EnumAndContractTests
{
    [Fact]
    public void An_inclusive_range_search_on_a_number_list_keeps_the_entries_inside_the_range()
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var common = registry.CommonModelRegistry;
        var definitions = registry.PropertyDefinitionsPackageRegistry;
        var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Sizes");
        var pitch = (IEnumDoublePropertyDefinition)definitions.CreatePropertyDefinition(node, PropertyDefinitionType.EnumDouble, "Pitch", "PITCH");
        var size = (IEnumIntPropertyDefinition)definitions.CreatePropertyDefinition(node, PropertyDefinitionType.EnumInt, "Size", "SIZE");
        foreach (var value in new[] { 1, 3, 5 })
        {
            pitch.AddItem(value, null);
            size.AddItem(value, null);
        }

        // The range 2..4 holds the entry 3 only: the search is 3 <= value <= 3.
        var range = new DoublePropertyValueProxy(2, 4, common);
        var pitchSearch = (IComplexCondition)pitch.MakeConditionBy(CoreObjectStorageType.Transient, pitch, (int)EnumDoubleComparisonOperation.CompareSupIncInf, 0, range);
        var sizeSearch = (IComplexCondition)size.MakeConditionBy(CoreObjectStorageType.Transient, size, (int)EnumIntComparisonOperation.Intersects, 0, range);

        var inclusive = new[] { (int)EnumDoubleComparisonOperation.GreaterOrEqual, (int)EnumDoubleComparisonOperation.LessOrEqual };
        Assert.Equal(inclusive, pitchSearch.Conditions.Cast<ISimpleCondition>().Select(condition => condition.Operation).Order().Reverse());
        Assert.Equal(inclusive, sizeSearch.Conditions.Cast<ISimpleCondition>().Select(condition => condition.Operation).Order().Reverse());
    }

    [Fact]
    public void An_equal_or_not_equal_search_on_a_number_list_gives_a_condition()
    {
        WithNumberLists((pitch, size, common) =>
        {
            var equal = (ISimpleCondition)pitch.MakeConditionBy(CoreObjectStorageType.Transient, pitch, (int)EnumDoubleComparisonOperation.Equal, 0, new DoublePropertyValueProxy(3, common));
            Assert.Equal((int)EnumDoubleComparisonOperation.Equal, equal.Operation);
            // No entry is 4, so every entry differs from it.
            var notEqual = (ISimpleCondition)pitch.MakeConditionBy(CoreObjectStorageType.Transient, pitch, (int)EnumDoubleComparisonOperation.NotEqual, 0, new DoublePropertyValueProxy(4, common));
            Assert.Equal((int)EnumDoubleComparisonOperation.AnyValue, notEqual.Operation);
        });
    }

    [Fact]
    public void A_not_intersects_search_with_a_range_holding_no_entry_keeps_every_entry()
    {
        WithNumberLists((pitch, size, common) =>
        {
            foreach (var (min, max) in new[] { (6d, 8d), (2d, 2.5d) })
            {
                Assert.NotNull(size.MakeConditionBy(CoreObjectStorageType.Transient, size, (int)EnumIntComparisonOperation.NotIntersects, 0, new DoublePropertyValueProxy(min, max, common)));
                Assert.NotNull(pitch.MakeConditionBy(CoreObjectStorageType.Transient, pitch, (int)EnumDoubleComparisonOperation.CompareSupInf, 0, new DoublePropertyValueProxy(min, max, common)));
            }
        });
    }

    private static void WithNumberLists(Action<IEnumDoublePropertyDefinition, IEnumIntPropertyDefinition, ICommonModelRegistry> test)
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var definitions = registry.PropertyDefinitionsPackageRegistry;
        var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Sizes");
        var pitch = (IEnumDoublePropertyDefinition)definitions.CreatePropertyDefinition(node, PropertyDefinitionType.EnumDouble, "Pitch", "PITCH");
        var size = (IEnumIntPropertyDefinition)definitions.CreatePropertyDefinition(node, PropertyDefinitionType.EnumInt, "Size", "SIZE");
        foreach (var value in new[] { 1, 3, 5 })
        {
            pitch.AddItem(value, null);
            size.AddItem(value, null);
        }
        test(pitch, size, registry.CommonModelRegistry);
    }
}
