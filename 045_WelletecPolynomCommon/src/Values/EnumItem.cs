namespace Polynom.Values
{
    /// <summary>
    /// One item of an enumeration value: its text value.
    /// </summary>
    public class EnumItem
    {
        public EnumItem(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override bool Equals(object obj) => obj is EnumItem other && Value == other.Value;

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;

        public override string ToString() => Value;
    }
}
