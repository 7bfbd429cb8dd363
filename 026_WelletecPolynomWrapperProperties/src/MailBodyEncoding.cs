
namespace Welletec.Polynom.Wrapper.Notifications
{
    /// <summary> Кодировки письма</summary>
    public enum MailBodyEncoding : uint
    {
        /// <summary> По умолчанию</summary>
        None = 0,
        /// <summary> Кодировка Windows-1251 (кириллица)</summary>
        Windows1251 = 1251,
        /// <summary> Кодировка КОИ-8 русская</summary>
        KOI8R = 20866,
        /// <summary> Кодировка UTF-8, Юникод</summary>
        Utf8 = 65001
    }
}
