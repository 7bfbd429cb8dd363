/*
 * Reads, writes and calls members by name through reflection, and also has a helper that runs an
 * action on an object and returns the object for chaining.
 */
using System;
using System.Reflection;

namespace Welletec.Polynom.Common.Extensions;

public static class ObjectExtensions
{
    public static void SetFieldValue<T>(T obj, string fieldName, BindingFlags flags, object value)
        where T : class
    {
        // The lookup uses the static type T, so a field declared only on a runtime subclass isn't
        // found and the method throws.
        var fieldInfo = typeof(T).GetField(fieldName, flags);
        if (fieldInfo == null)
            throw new InvalidOperationException("Field \"" + fieldName + "\" not found.");
        fieldInfo.SetValue(obj, value);
    }

    public static object GetFieldValue<T>(T obj, string fieldName, BindingFlags flags) where T : class
    {
        var fieldInfo = typeof(T).GetField(fieldName, flags);
        if (fieldInfo == null)
            throw new InvalidOperationException("Field \"" + fieldName + "\" not found.");
        return fieldInfo.GetValue(obj);
    }

    public static void InvokeMethod<T>(T obj, string methodName, BindingFlags flags, object[] parameters = null)
        where T : class
    {
        // This uses the runtime type instead and does nothing when no method matches, while
        // several overloads of the name make GetMethod throw.
        obj.GetType().GetMethod(methodName, flags)?.Invoke(obj, parameters);
    }

    /// <summary>
    /// Runs the action on the object and returns the object, so a call can stand in an expression.
    /// </summary>
    public static T Action<T>(this T obj, Action<T> action)
    {
        action(obj);
        return obj;
    }
}
