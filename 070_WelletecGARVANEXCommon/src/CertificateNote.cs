/*
 * Pairs a note text with its NOTE_TYPE, both set by the constructor and writable afterward.
 */
namespace Welletec.GARVANEX.Common
{
public class CertificateNote
    {
        public string Note { get; set; }
        public NOTE_TYPE Type { get; set; }
        public CertificateNote(string note, NOTE_TYPE type)
        {
            Note = note;
            Type = type;
        }
    }
}
