namespace Welletec.Polynom.Common
{
    /// <summary>
    /// Converts plain text into RTF markup through <see cref="RtfValueTools"/>.
    /// </summary>
    public class RtfTools : IRtfTools
    {
        public string ToRtf(string text) => RtfValueTools.ToRtf(text);
    }
}
