/*
 * Reads the DescriptionAttribute text of an enum value and falls back to the value's name when
 * there is none.
 */
using System.ComponentModel;
using System.Reflection;

namespace Welletec.GARVANEX.Common;


public static class EnumExtensions
{
    public static T GetAttribute<T>(this Enum value)
    where T : System.Attribute
    {
        var type = value.GetType();
        // ToString gives no single member name for combined flags or undefined numeric values, so
        // GetMember finds nothing and the method returns default.
        var memInfo = type.GetMember(value.ToString());

        if (memInfo.Length > 0)
        {
            var attrs = memInfo[0].GetCustomAttributes(typeof(T), false);
            if (attrs.Length == 0)
                return default;
            return (T)attrs[0];
        }
        else
            return default;
    }

    public static string ToName(this Enum value)
    {
        if (value == null)
            return string.Empty;

        var da = value.GetAttribute<DescriptionAttribute>();
        if (da != null)
        {
            return da.Description;
        }

        return value.ToString();
    }

    /// <summary>
    /// Looks the member up as a field instead of through GetMember, with the same fallback to the
    /// value's name.
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        var field = value.GetType().GetField(value.ToString());
        return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
    }
}


public class EnumItem
{
    public int Index { get; set; }
    public string Name { get; set; }
}
