/*
 * Returns the DescriptionAttribute text of an enum value and caches it per reflected field under a
 * lock, so reflection runs once per member.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Welletec.Polynom.Common.Extensions;

public static class EnumExtensions
{
    private static readonly Dictionary<FieldInfo, string> _descriptions = new();

    public static string GetDescription<TEnum>(this TEnum value) where TEnum : struct, IConvertible, IComparable,
        IFormattable
    {
        // Combined flag values and undefined numbers have no field by that name, so they return
        // null without being cached.
        var field = value.GetType().GetField(value.ToString());
        if (field == null)
            return null;
        lock (_descriptions)
        {
            if (_descriptions.TryGetValue(field, out var result))
                return result;
            // A missing attribute caches null too, so the lookup isn't repeated.
            result = field.GetCustomAttribute<DescriptionAttribute>()?.Description;
            _descriptions.Add(field, result);
            return result;
        }
    }
}
