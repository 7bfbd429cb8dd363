using System;
using System.Globalization;

namespace Welletec.Profiles;

/// <summary>
///     Параметр профиля.
/// </summary>
public class ProfileParameter
{
    private string _Name;

    internal ProfileParameter(ProfileParameterModel data, Profile profile)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        Profile = profile ?? throw new ArgumentNullException(nameof(profile));

        Id        = data.Id;
        NodeId    = data.NodeId;
        _Name     = data.Name;
        ValueType = data.ValueType;
    }

    /// <summary>
    ///     Имя параметра.
    /// </summary>
    public string Name
    {
        get => _Name;
        set
        {
            if (_Name == value)
                return;

            value = value?.Trim();
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(Resources.ParameterNameMustNotBeEmpty);

            // Case-insensitive, so a change of case only is rejected as a duplicate because the
            // parameter finds itself.
            if (Node.Parameters.Contains(value))
                throw new DuplicatedItemException(Resources.ParameterWithSomeNameAlreadyExists);

            // Set in memory before the repository write; a failed update leaves the new name in
            // memory.
            _Name = value;
            Profile.DataSource.UpdateParameter(this);
        }
    }

    /// <summary>
    ///     Родительский узел.
    /// </summary>
    public ProfileNode Node => Profile.DataSource.GetNode(NodeId);

    /// <summary>
    ///     Профиль, к которому относится параметр.
    /// </summary>
    public Profile Profile { get; }

    /// <summary>
    ///     Значение параметра. Если значение не задано, возвращается значение по умолчанию для типа параметра.
    /// </summary>
    /// <exception cref="ArgumentException">
    ///     Тип задаваемого значения не поддерживается или не совпадает с типом параметра.
    /// </exception>
    public object Value
    {
        // A missing value falls back to the type default, so reads never return null for the
        // supported types.
        get => Profile.DataSource.GetParameterValue(Id, ValueType) ?? GetDefaultValue(ValueType);
        set
        {
            if (value == null)
            {
                // Assigning null stores the type default, e.g. 0 for Int or an empty array for
                // Binary, rather than clearing the value.
                value = GetDefaultValue(ValueType);
            }
            else
            {
                // Exact runtime types only: an int for a Long parameter, or a float for Double, is
                // rejected, not widened.
                var typeMatches = value switch
                {
                    int => ValueType == ProfileParameterValueType.Int,
                    long => ValueType == ProfileParameterValueType.Long,
                    double => ValueType == ProfileParameterValueType.Double,
                    string => ValueType == ProfileParameterValueType.String,
                    byte[] => ValueType == ProfileParameterValueType.Binary,
                    _ => throw new ArgumentException(Resources.UnsupportedValueType)
                };

                if (!typeMatches)
                    throw new ArgumentException(Resources.TypeOfAssigningValueDoesNotMatchTypeOfParameterValue);
            }

            Profile.DataSource.SetParameterValue(Id, ValueType, value);
        }
    }

    /// <summary>
    ///     Значение параметра в запрошенном типе. Если типы не совпадают, возвращает значение по умолчанию.
    /// </summary>
    /// <typeparam name="T">Запрашиваемый тип.</typeparam>
    /// <returns>Значение параметра.</returns>
    /// <exception cref="ArgumentException">Запрошенный тип не поддерживается.</exception>
    /// <remarks>
    ///     Для запрашиваемых типов Int32, Int64, Double, String и Byte[], если типы Value параметра не совпадают, то возвращается
    ///     <code>
    ///         default(T);
    ///     </code>
    /// </remarks>
    /// <example>
    ///     <code>
    ///     var node = profileSet.CommonSection.ChildNodes.Ensure("node");
    ///     var spotsCount = node.Parameters.Ensure("param0", ProfileParameterValueType.Int).Value;
    ///     if (spotsCount is int i) Console.WriteLine($"Настроечный параметр int32: {i}");
    /// 
    ///     spotsCount = Convert.ToInt64(spotsCount);
    ///     SomeMethod((long)spotsCount);
    /// 
    ///     var formId = node.Parameters.Ensure("param1", ProfileParameterValueType.String).GetValueAs&lt;string&gt;();
    ///     SomeMethod(formId);
    ///     </code>
    /// </example>
    public T GetValueAs<T>()
    {
        ProfileParameterValueType requestableValueType;
        if (typeof(T) == typeof(int))
            requestableValueType = ProfileParameterValueType.Int;
        else if (typeof(T) == typeof(long))
            requestableValueType = ProfileParameterValueType.Long;
        else if (typeof(T) == typeof(double))
            requestableValueType = ProfileParameterValueType.Double;
        else if (typeof(T) == typeof(string))
            requestableValueType = ProfileParameterValueType.String;
        else if (typeof(T) == typeof(byte[]))
            requestableValueType = ProfileParameterValueType.Binary;
        else
            throw new ArgumentException(Resources.UnsupportedParameterValueType);

        // The requested T must match the stored type exactly; GetValueAs<long> on an Int parameter
        // returns 0, not the widened value.
        var result = ValueType == requestableValueType ? (T)Value : default;

        return result;
    }

    /// <summary>
    ///     Получить значение по умолчанию для заданного типа.
    /// </summary>
    /// <param name="valueType">Тип.</param>
    /// <returns>Значение по умолчанию.</returns>
    public static object GetDefaultValue(ProfileParameterValueType valueType)
    {
        // For an unknown type the default case returns the exception object as the value instead
        // of throwing it.
        return valueType switch
        {
            ProfileParameterValueType.Int => 0,
            ProfileParameterValueType.Long => 0L,
            ProfileParameterValueType.Double => 0d,
            ProfileParameterValueType.String => string.Empty,
            ProfileParameterValueType.Binary => Array.Empty<byte>(),
            _ => new ArgumentException(Resources.UnsupportedParameterValueType)
        };
    }

    /// <summary>
    ///     Строковое представление значения параметра.
    /// </summary>
    /// <returns>Строковое представление значения параметра.</returns>
    public override string ToString()
    {
        // Numbers are written with the invariant culture, so 1.5 prints as "1.5" whatever the
        // current locale.
        return ValueType switch
        {
            ProfileParameterValueType.Int => GetValueAs<int>().ToString(CultureInfo.InvariantCulture),
            ProfileParameterValueType.Long => GetValueAs<long>().ToString(CultureInfo.InvariantCulture),
            ProfileParameterValueType.Double => GetValueAs<double>().ToString(CultureInfo.InvariantCulture),
            ProfileParameterValueType.String => GetValueAs<string>(),
            ProfileParameterValueType.Binary => Convert.ToBase64String(GetValueAs<byte[]>()),
            _ => string.Empty
        };
    }

    internal int Id { get; }
    internal int NodeId { get; }

    /// <summary>
    ///     Тип хранимого параметра.
    /// </summary>
    public ProfileParameterValueType ValueType { get; }

    internal ProfileParameterModel ToDataModel()
    {
        var model = new ProfileParameterModel
        {
            Id        = Id,
            NodeId    = NodeId,
            Name      = _Name,
            ValueType = ValueType
        };

        return model;
    }
}
