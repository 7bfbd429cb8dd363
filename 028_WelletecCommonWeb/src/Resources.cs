// Texts of Welletec.Common.Web: the two that the client (001, AuthenticationClient) and the dialogs (057) read, and
// the value type names of ProfileParameterValueType, which are Welletec.Common's (047).
namespace Welletec.Common.Web
{
    public static class Resources
    {
        public static string FailedToDeserializeResponse => "Не удалось прочитать ответ сервера.";

        public static string ProductsKit => "Комплект изделий";

        public static string ValueType_Integer => Welletec.Resources.ValueType_Integer;

        public static string ValueType_Long => Welletec.Resources.ValueType_Long;

        public static string ValueType_Double => Welletec.Resources.ValueType_Double;

        public static string ValueType_String => Welletec.Resources.ValueType_String;

        public static string ValueType_Binary => Welletec.Resources.ValueType_Binary;
    }
}
