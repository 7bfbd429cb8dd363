namespace Welletec.Polynom.Wrapper.EventLogRecords
{
    /// <summary>
    /// Marks an enumeration of the event log model with its description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public sealed class CoreEnumerationAttribute : Attribute
    {
        public CoreEnumerationAttribute(string description) { Description = description; }

        public string Description { get; }
    }

    /// <summary>
    /// Gives one value of a model enumeration its description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CoreEnumerationMapAttribute : Attribute
    {
        public CoreEnumerationMapAttribute(string description) { Description = description; }

        public string Description { get; }
    }
}
