namespace Welletec.GARVANEX.Common.Communications.PipeCommunication;

/// <summary>
/// What travels through a named pipe: the assembly-qualified type name of a message and the
/// message as JSON.
/// </summary>
public class NamedPipeMessage
{
    public string Type { get; set; } = "";
    public string Message { get; set; } = "";
}
