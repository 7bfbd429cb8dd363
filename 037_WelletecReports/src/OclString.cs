/*
 * Holds a quoted argument's text without quotes; ToString returns it unchanged.
 */
namespace Welletec.Reports;

public class OclString : IOclElement
{
    public string Value { get; set; } = string.Empty;

    public override string ToString()
    {
        return Value;
    }
}
