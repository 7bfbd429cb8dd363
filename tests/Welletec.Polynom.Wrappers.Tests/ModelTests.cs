using System.Reflection;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrappers.Tests;

public class ModelTests
{
    /// <summary> Every generated accessor (AttributeX / RoleX, by position) finds member X in the deployed model. </summary>
    [Fact]
    public void Wrapper_accessors_find_their_members_in_the_models()
    {
        // Every built wrapper's model is found in its assembly and loaded.
        Assert.Equal(["Common", "EventLogRecords", "Measurements", "Notifications", "Properties", "Security", "Storage", "Sys", "Tickets"], Storage.Models.Models.Select(m => m.Name).Order());
        var wrong = new List<string>();
        foreach (var assembly in new[] { typeof(Wrapper.Common.NumeratorData), typeof(Wrapper.Notifications.ToastMessageData),
                     typeof(Wrapper.Security.UserData), typeof(Wrapper.Storage.StorageData), typeof(Wrapper.Measurements.MeasureUnitData) }.Select(t => t.Assembly))
        foreach (var type in assembly.GetTypes())
        foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
        {
            var prefix = property.PropertyType == typeof(IRunTimeAttribute) ? "Attribute" : property.PropertyType == typeof(IRunTimeRole) ? "Role" : null;
            if (prefix == null || !property.Name.StartsWith(prefix))
                continue;
            string found;
            try { found = ((IRunTimeClassifierMember)property.GetValue(null))?.Name; }
            catch (Exception e) { found = (e.InnerException ?? e).GetType().Name; }
            // Roles the Properties and Tickets models append after a class's own members.
            if (found != property.Name[prefix.Length..] && found != nameof(ArgumentOutOfRangeException))
                wrong.Add($"{type.Name}.{property.Name} -> {found}");
        }

        Assert.True(wrong.Count == 0, string.Join("\n", wrong));
    }
}
