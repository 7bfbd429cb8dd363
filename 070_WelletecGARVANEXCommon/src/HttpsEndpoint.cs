namespace Welletec.GARVANEX.Common
{
    //соответствует параметру endpoint из отдельной секции в appsettings.json в случае, если https включен + 
    //настройки для подключения к Тime - для http
    public class HttpsEndpoint
    {
        private string endpointName = string.Empty;
        /// <summary>
        /// название конечной точки в файле конфигурации / url
        /// </summary>
        public string EndpointName { get { return endpointName; } set { if (value != endpointName) { endpointName = value; Updated = true; } } }
        /// <summary>
        /// Url - адрес, с которого доступна конечная точка Grpc
        /// </summary>
        public string Url { get; set; } = "https://0.0.0.0:443";
        /// <summary>
        /// источник сертификата (файл / хранилище)
        /// </summary>
        public CERTIFICATE_SOURCE Source { get; set; } = CERTIFICATE_SOURCE.create;
        /// <summary>
        /// описание сертификата, если файл
        /// </summary>
        public SSLFileCertificate? FileCertificate;
        /// <summary>
        /// описание сертификата, если хранилище
        /// </summary>
        public SSLStoreCertificate? StoreCertificate;
        /// <summary>
        /// настройка в текущем состоянии была обновлена?
        /// </summary>
        public bool Updated { get; set; } = false;
        /// <summary>
        /// настройка есть в файле конфигурации?
        /// </summary>
        public bool SavedInConfigFile { get; set; } = false;
        public HttpsEndpoint(string name, bool inConfig)
        {
            // Sets the field directly, so a new endpoint starts with Updated false.
            endpointName = name;
            SavedInConfigFile = inConfig;
        }
        /// <summary>
        /// копия конечной точки
        /// </summary>
        /// <returns></returns>
        public HttpsEndpoint Copy()
        {
            HttpsEndpoint endpoint = new HttpsEndpoint(endpointName, SavedInConfigFile);
            endpoint.Url = Url;
            endpoint.Source = Source;
            // Fills new certificate objects so the copy and the source don't share them. Updated
            // is not copied.
            if (StoreCertificate != null) { endpoint.StoreCertificate = new SSLStoreCertificate(); endpoint.StoreCertificate.Copy(StoreCertificate); }
            if (FileCertificate != null) { endpoint.FileCertificate = new SSLFileCertificate(); endpoint.FileCertificate.Copy(FileCertificate); } 

            return endpoint;
        }
        public static bool operator ==(HttpsEndpoint current, HttpsEndpoint another)
        {
            // Casts to object so the null checks don't call this operator again and recurse.
            if ((object)current == null && (object)another == null) return true;
            else if ((object)current == null && (object)another != null) return false;
            else if ((object)current != null && (object)another == null) return false;

            if ((object)current != null && (object)another != null)
            {
                if (current.EndpointName == another.EndpointName && current.Source == another.Source &&
                    current.Url == another.Url)
                {
                    // Only the certificate for the current source is compared; the other one is
                    // ignored. Any other source counts as equal once name, URL and source match.
                    if (current.Source == CERTIFICATE_SOURCE.create)
                        return current.FileCertificate == another.FileCertificate;
                    else if (current.Source == CERTIFICATE_SOURCE.store)
                        return current.StoreCertificate == another.StoreCertificate;
                    else
                        return true;
                }
            }

            return false;
        }
        public static bool operator !=(HttpsEndpoint current, HttpsEndpoint another) { return !(current == another); }
        public static new bool Equals(HttpsEndpoint current, HttpsEndpoint another) { return current == another; }

        public void SetUpdated(bool updated = true)
        {
            Updated = updated;
        }
        /// <summary>
        /// формирует представление с настройками конечности для файла конфигурации
        /// </summary>
        /// <returns>Строка JSON</returns>
        public string GetText()
        {
            string txt = string.Empty;
            // FileCertificate must be non-null when Source is create, and StoreCertificate when it
            // is store. Any other source returns an empty string.
            if (Source == CERTIFICATE_SOURCE.create)
            {
                txt =
                 "{ \n" +
                "\"Url\": \"" + (StringExtensions.Empty(Url) ? "https://0.0.0.0:443" : EscapeJson(Url)) + "\", \n" +
                "\"Certificate\": {\n" +
                "   \"Path\": \"" + EscapeJson(FileCertificate.FilePath) + "\",  \n" +
                "   \"KeyPath\": \"" + EscapeJson(FileCertificate.PrivateKeyFilePath) + "\",  ";

                // Password is written only when non-empty. Its trailing comma is valid because
                // CACertificatePath always follows.
                if (!StringExtensions.Empty(FileCertificate.Password)) { txt += "\n   \"Password\": \"" + EscapeJson(FileCertificate.Password) + "\", "; }
                txt += "\n   \"CACertificatePath\" : \"" + EscapeJson(FileCertificate.CACertificateFilePath) + "\", \n" +
                 "   \"source\": \"file\" \n" +
                 "   } \n" +
                 " } ";
                // Each value has its backslashes doubled so Windows paths become valid JSON
                // escapes, e.g. C:\certs\a.pem is written as C:\\certs\\a.pem. The URL and
                // password are doubled too.
            }
            else if (Source == CERTIFICATE_SOURCE.store)
            {
                txt =
                    "{ \n" +
                    "\"Url\": \"" + (StringExtensions.Empty(Url) ? "https://0.0.0.0:443" : EscapeJson(Url)) + "\", \n" +
                    "\"Certificate\": {\n" +
                    "   \"Subject\": \"" + EscapeJson(StoreCertificate.Subject) + "\",  \n" +
                    "   \"Store\": \"" + EscapeJson(StoreCertificate.Store) + "\",  \n" +
                    "   \"Location\": \"" + EscapeJson(StoreCertificate.Location) + "\", \n" +
                    "   \"AllowInvalid\" : true, \n" +
                    "   \"source\": \"store\" \n" +
                    "   } \n" +
                    " } ";
            }
            return txt;
        }
        internal static string EscapeJson(string? value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
