// PENDING MOVE to 028 (Welletec.Common.Web): the two Welletec.Common.Web.Resources texts that 001 (AuthenticationClient)
// and 057 (AuthenticationDialog.axaml) read. 028's owner was asked to add them there (Resources.cs + Resources.resx);
// delete this file once 028 has them.
namespace Welletec.Common.Web
{
    public static class Resources
    {
        public static string FailedToDeserializeResponse => "Не удалось прочитать ответ сервера.";

        public static string ProductsKit => "Комплект изделий";
    }
}
