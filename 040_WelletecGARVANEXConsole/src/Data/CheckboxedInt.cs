/*
 * Two small value holders that round-trip through `System.Text.Json`: a nullable integer with a
 * checked flag, and a selectable string value with display text.
 */
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Console.Data
{
 public class CheckboxedInt
    {
        private int? cbinteger = null;
        public bool Checked { get; set; } = false;
        public int? Value {
            get => cbinteger;
            set => cbinteger = value; }
        
        /// <summary>
        /// Parameterless constructor marked for the deserializer; both members then keep their
        /// defaults (false and null) until JSON sets them.
        /// </summary>
        [JsonConstructor]
        public CheckboxedInt() { }

        public CheckboxedInt(bool check, int? value)
        {
            Checked = check;
            Value = value;
        }
    }

    public class SelectableValue
    {
        /// <summary>
        /// Excluded from JSON, so after deserialization through the two-string constructor it stays
        /// null.
        /// </summary>
        [JsonIgnore]
        public object? ValueObject { get; set; }
        public string Value { get; set; } = "";
        public string Display { get; set; } = "";

        [JsonConstructor]
        public SelectableValue(string value, string display)
        {
            Value = value;
            Display = display;
        }

        public SelectableValue(string value, Type T, string display)
        {
            // `Convert.ChangeType` throws when the text cannot be converted to `T`, for example
            // "abc" to `int` gives a `FormatException`, and then no instance is created.
            ValueObject = Convert.ChangeType(value, T);
            Value = value;
            Display = display;
        }
    }
}
