/*
 * Holds a bare, unquoted argument name; ToString returns it unchanged.
 */
namespace Welletec.Reports;

public class OclReference : IOclElement
{
    public string Value { get; set; } = string.Empty;

    public override string ToString()
    {
        return Value;
    }
}
