/*
 * Turns a plain string into RTF text through one method.
 */
namespace Welletec.Polynom.Common
{
    public interface IRtfTools
    {
        string ToRtf(string text);
    }
}
