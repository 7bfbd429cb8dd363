/*
 * Holds a list of license feature codes and converts it to and from a comma-separated string
 * stored as a JSON string value.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Common;

/// <summary>
/// Список кодов фич лицензии
/// </summary>
public class LicenseFeatureNumbers
{
    /// <summary>
    /// Массив кодов
    /// </summary>
    public int[] Items { get; set; } = [];

    public LicenseFeatureNumbers(string featureNumbersString)
    {
        // Non-positive and repeated codes are dropped.
        Items = CommonFunc.ParseIntArray(featureNumbersString)
                          .Where(i => i > 0)
                          .Distinct()
                          .ToArray();
    }

    public LicenseFeatureNumbers(int featureNumber)
    {
        // Unlike the other constructors, this keeps the single code as given, even if it is zero
        // or negative.
        Items = [featureNumber];
    }

    public LicenseFeatureNumbers(int[] featureNumbers)
    {
        Items = featureNumbers.Where(i => i > 0)
                              .Distinct()
                              .ToArray();
    }

    public LicenseFeatureNumbers(LicenseFeatureNumbers featureNumbers)
    {
        if (featureNumbers != null)
        {
            // Cloned so the two instances do not share one array; a null argument leaves Items
            // empty.
            Items = (int[])featureNumbers.Items.Clone();
        }
    }

    [JsonConstructor]
    public LicenseFeatureNumbers() { }

    /// <summary>
    /// Возвращает количество кодов
    /// </summary>
    public int Count()
    {
        return Items.Length;
    }

    /// <summary>
    /// Возвращает количество кодов
    /// </summary>
    public int Length
    {
        get
        {
            return Items.Length;
        }
    }

    public override string ToString()
    {
        return string.Join(",", Items);
    }

    public string Serialize()
    {
        try
        {
            // Example: Items {3, 7} gives ToString "3,7" and the JSON text "\"3,7\""; any
            // serializer error yields an empty string.
            return System.Text.Json.JsonSerializer.Serialize(this.ToString(), CommonSerializeOptions.Get());
        }
        catch
        {
            return string.Empty;
        }
    }

    public static LicenseFeatureNumbers Deserialize(string ParametersJson)
    {
        try
        {
            // Reverses Serialize through the string constructor, so codes are filtered again;
            // invalid JSON gives an empty list.
            return new LicenseFeatureNumbers(System.Text.Json.JsonSerializer.Deserialize<string>(ParametersJson, CommonSerializeOptions.Get()) ?? "");
        }
        catch
        {
            return new LicenseFeatureNumbers();
        }
    }

}
