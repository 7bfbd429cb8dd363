using System.Text.Json;

namespace Welletec.GARVANEX.Grpc
{
    /// <summary>
    /// Result of a command as task_result.result stores it: JSON holding the kind of output
    /// (Type 1 and 2 carry text in Value, 3 none) and the value.
    /// </summary>
    public class CommandResult
    {
        public int? Type { get; set; }
        public object? Value { get; set; }

        public CommandResult()
        {
        }

        public CommandResult(string value, int type)
        {
            Value = value;
            Type = type;
        }

        public string Serialize() => JsonSerializer.Serialize(this);
    }
}
