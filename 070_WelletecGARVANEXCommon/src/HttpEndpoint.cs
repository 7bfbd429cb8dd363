/*
 * Describes one listening endpoint (Url, name, HTTP or HTTPS, certificate source) and keeps the
 * port field in step with the Url string. Setting Url parses the port out of it, and PortNumber or
 * ReplacePort write a new port back into it. Changes to the name or port set Updated for callers
 * to pick up. Each certificate class holds either file paths or an X509 store entry; each can
 * check that its certificate exists, copy from another instance and compare by value.
 * HttpEndpoint.Copy and == hand off to the class that matches Source, and GetText renders the
 * endpoint as a JSON-like configuration fragment.
 */
using System;
using Newtonsoft.Json;

namespace Welletec.GARVANEX.Common
{
    public class HttpEndpoint
    {
        /// <summary>
        /// The defaults agree with each other: the url ends in :443 and port is 443.
        /// </summary>
        string url = "https://0.0.0.0:443";
        int port = 443;
        string endpointName = string.Empty;
        [JsonProperty]
        public string Url
        {
            get => url;
            set
            {
                url = value;

                // An empty or null Url is stored as given, and port keeps its last value.
                if (string.IsNullOrEmpty(url)) return;

                //определяем номер порта
                //если он есть
                int idx = Url.LastIndexOf(':');
                if (idx < 0) return;
                string val = Url.Substring(idx + 1).TrimUndue();
                if (string.IsNullOrEmpty(val)) return;
                if (int.TryParse(val, out int nPort))
                    port = nPort;
            }
        }

        /// <summary>
        /// The port is not serialized on its own; after deserialization it is rebuilt from Url by
        /// the Url setter.
        /// </summary>
        [JsonIgnore]
        public int PortNumber
        {
            get => port;
            set
            {
                if (value != port)
                {
                    port = value;
                    // ReplacePort sets port again and rewrites Url. Assigning the same value does
                    // nothing and leaves Updated unchanged.
                    ReplacePort(value);
                }
            }
        }

        public void ReplacePort(int newPort)
        {
            port = newPort;
            if (!string.IsNullOrEmpty(Url))
            {
                //определяем номер порта
                //если он есть
                int idx = Url.LastIndexOf(':');
                if (idx >= 0 && idx == Url.IndexOf("://"))
                {
                    Url = Url + ":" + port;
                }
                else if (idx >= 0)
                {
                    string val = Url.Substring(idx + 1).TrimUndue();
                    Url = Url.Substring(0, idx + 1) + port;
                }
            }
            else Url = $"{(Https ? "https" : "http")}://0.0.0.0:{port}";
            Updated = true;
        }

        [JsonProperty]
        public string EndpointName
        {
            get => endpointName;
            set
            {
                // Updated is set only when the name really changes.
                if (value != endpointName)
                {
                    endpointName = value;
                    Updated = true;
                }

            }
        }

        [JsonProperty]
        public bool Delete
        {
            get;
            set;
        }

        private bool https = true;
        /// <summary>
        /// Признак https
        /// </summary>
        [JsonIgnore]
        public bool Https
        {
            get => https;
            set => https = value;
        }

        /// <summary>
        /// Source decides which certificate object == compares and which block GetText writes:
        /// create means FileCertificate, store means StoreCertificate.
        /// </summary>
        private CERTIFICATE_SOURCE source = CERTIFICATE_SOURCE.create;
        /// <summary>
        /// Источник серта
        /// </summary>
        [JsonIgnore]
        public CERTIFICATE_SOURCE Source
        {
            get => source;
            set => source = value;
        }

        public SSLStoreCertificate StoreCertificate;

        public SSLFileCertificate FileCertificate;
        /// <summary>
        /// Casting to object makes these null checks use reference comparison, so they do not call
        /// this operator again. Endpoints whose Https flags differ are never equal. Port is not
        /// compared on its own, only through Url. Updated, Delete and SavedInConfigFile are
        /// ignored.
        /// </summary>
        public static bool operator ==(HttpEndpoint current, HttpEndpoint another)
        {
            if ((object)current == null && (object)another == null) return true;
            if ((object)current == null && (object)another != null) return false;
            if ((object)current != null && (object)another == null) return false;
            if ((object)current != null && (object)another != null)
            {
                if (current.Https != another.Https) return false;
                if (current.Https == true)
                {
                    if (current.EndpointName == another.EndpointName &&
                        current.Source == another.Source &&
                        current.Url == another.Url)
                    {
                        // Only the certificate that matches Source is compared; the other one may
                        // differ. Any other Source value counts as equal once the name and Url
                        // match.
                        if (current.Source == CERTIFICATE_SOURCE.create)
                        {
                            return current.FileCertificate == another.FileCertificate;
                        }
                        else if (current.Source == CERTIFICATE_SOURCE.store)
                        {
                            return current.StoreCertificate == another.StoreCertificate;
                        }
                        return true;
                    }
                }
                else

                {
                    // For HTTP endpoints only the name and Url take part; source and certificates
                    // do not.
                    if (current.EndpointName == another.EndpointName &&
                        current.Url == another.Url)
                        return true;
                }

            }
            return false;
        }
        public static bool operator !=(HttpEndpoint current, HttpEndpoint another)
        {
            return !(current == another);
        }
        /// <summary>
        /// Hands off to == so that both forms give the same answer.
        /// </summary>
        public static bool Equals(HttpEndpoint current, HttpEndpoint another)
        {
            return current == another;
        }

        /// <summary>
        /// The url field is set directly, so the setter does not run. Whatever the scheme, the port
        /// stays at the default 443.
        /// </summary>
        public HttpEndpoint(string name, bool inConfig, bool https = true)
        {
            endpointName = name;
            SavedInConfigFile = inConfig;
            Https = https;
            this.url = "http" + (Https ? "s" : "") + "://0.0.0.0:443";
        }
        public bool Updated { get; set; }
        public bool SavedInConfigFile { get; set; }

        public HttpEndpoint Copy()
        {
            // Assigning Url in the initializer runs the setter and parses a port. The port
            // assignment that follows then restores this instance's port, so a port that the Url
            // does not carry is kept as well. Updated and Delete are not copied and start as
            // false.
            HttpEndpoint endpoint = new HttpEndpoint(endpointName, SavedInConfigFile, Https)
            {
                Url = this.Url,
                Source = this.Source,
                port = this.port
            };
            // Certificates are deep-copied only for HTTPS; an HTTP copy has both certificate
            // fields left null.
            if (Https == true)
            {
                if (this.StoreCertificate != null)
                {
                    endpoint.StoreCertificate = new SSLStoreCertificate();
                    endpoint.StoreCertificate.Copy(this.StoreCertificate);
                }
                if (this.FileCertificate != null)
                {
                    endpoint.FileCertificate = new SSLFileCertificate();
                    endpoint.FileCertificate.Copy(this.FileCertificate);
                }
            }
            return endpoint;
        }
        /// <summary>
        /// Установить признак изменения параметров
        /// </summary>
        /// <param name="updated"></param>
        public void SetUpdated(bool updated = true)
        {
            Updated = updated;
        }

        /// <summary>
        /// Builds server configuration text by concatenation, each value escaped for JSON. An
        /// empty Url falls back to a default address. When Https is set and Source is neither
        /// create nor store, the result is empty.
        /// </summary>
        public string GetText()
        {
            string p1 = string.Empty;
            if (Https == false)
            {
                p1 = "{ \n" +
                    "\"Url\": \"" + (string.IsNullOrEmpty(Url) ? "http://0.0.0.0:5000" : HttpsEndpoint.EscapeJson(Url)) + "\", \n" +
                    " } ";

            }
            else if (Source == CERTIFICATE_SOURCE.create)
            {
                p1 = "{ \n" +
                     "\"Url\": \"" + (string.IsNullOrEmpty(Url) ? "https://0.0.0.0:443" : HttpsEndpoint.EscapeJson(Url)) + "\", \n" +
                     "\"Certificate\": {\n" +
                     "   \"Path\": \"" + HttpsEndpoint.EscapeJson(FileCertificate.FilePath) + "\",  \n" +
                     "   \"KeyPath\": \"" + HttpsEndpoint.EscapeJson(FileCertificate.PrivateKeyFilePath) + "\",  ";

                // The Password key is written only when a password is set. For example, an empty
                // password gives Path, KeyPath, CACertificatePath and source, with no Password
                // key.
                if (!string.IsNullOrEmpty(FileCertificate.Password))
                {
                    p1 += "\n   \"Password\": \"" + HttpsEndpoint.EscapeJson(FileCertificate.Password) + "\", ";
                }
                p1 += "\n   \"CACertificatePath\" : \"" + HttpsEndpoint.EscapeJson(FileCertificate.CACertificateFilePath) + "\", " +
                     "\n   \"source\": \"file\" " +
                     "\n   } ";
                p1 += "\n } ";

                // Each value has its backslashes doubled and quotes escaped, so Windows paths survive
                // as JSON strings: C:\certs\a.pem becomes C:\\certs\\a.pem.
            }
            else if (Source == CERTIFICATE_SOURCE.store)
            {
                p1 = "{ \n" +
                     "\"Url\": \"" + (string.IsNullOrEmpty(Url) ? "https://0.0.0.0:443" : HttpsEndpoint.EscapeJson(Url)) + "\", \n" +
                     "\"Certificate\": {\n" +
                     "   \"Subject\": \"" + HttpsEndpoint.EscapeJson(this.StoreCertificate.Subject) + "\",  \n" +
                     "   \"Store\": \"" + HttpsEndpoint.EscapeJson(this.StoreCertificate.Store) + "\",  \n" +
                     "   \"Location\": \"" + HttpsEndpoint.EscapeJson(this.StoreCertificate.Location) + "\", " +
                     "\n   \"AllowInvalid\" : true, "

                     + "\n   \"source\": \"store\" " +
                     "\n   } ";
                p1 += "\n } ";
            }
            return p1;

        }


    }

    /// <summary>
    /// Certificate given as files on disk. Content and ByteContent are neither copied nor compared.
    /// </summary>
    public class SSLFileCertificate : SSLCertificate
    {
        public string FilePath { get; set; } = string.Empty;
        public string PrivateKeyFilePath { get; set; } = string.Empty;
        public string CACertificateFilePath { get; set; } = string.Empty;
        public string CACertificatePrivateKeyFilePath { get; set; } = string.Empty;

        public string Content { get; set; } = string.Empty;

        public SSLFileCertificate()
            : base(CERTIFICATE_SOURCE.create)
        {
        }

        public override void Copy(SSLCertificate source)
        {
            // The base class copies its own members first. If source is not an SSLFileCertificate,
            // only those base members are copied.
            base.Copy(source);
            SSLFileCertificate fileCert = source as SSLFileCertificate;
            if (fileCert != null)
            {
                this.FilePath = fileCert.FilePath;
                this.PrivateKeyFilePath = fileCert.PrivateKeyFilePath;
                this.CACertificateFilePath = fileCert.CACertificateFilePath;
                this.CACertificatePrivateKeyFilePath = fileCert.CACertificatePrivateKeyFilePath;
                this.PrivateKeyFound = fileCert.PrivateKeyFound;
                this.CACertificateFound = fileCert.CACertificateFound;
            }
        }

        /// <summary>
        /// Найти связанный контекст 
        /// </summary>
        public override void GetExists()
        {
            // All three flags are reset first, so an empty path always reports false. File.Exists
            // returns false instead of throwing for inaccessible or invalid paths.
            // CACertificatePrivateKeyFilePath is not checked.
            Found = false;
            PrivateKeyFound = false;
            CACertificateFound = false;
            if (!string.IsNullOrEmpty(FilePath))
            {
                Found = System.IO.File.Exists(FilePath);
            }
            if (!string.IsNullOrEmpty(PrivateKeyFilePath))
            {
                PrivateKeyFound = System.IO.File.Exists(PrivateKeyFilePath);
            }
            if (!string.IsNullOrEmpty(CACertificateFilePath))
            {
                CACertificateFound = System.IO.File.Exists(CACertificateFilePath);
            }
        }

        /// <summary>
        /// Признак найден файл
        /// </summary>
        public bool PrivateKeyFound { get; set; }

        /// <summary>
        /// Призхнак найден корневой сертификат
        /// </summary>
        public bool CACertificateFound { get; set; }



        /// <summary>
        /// Содержимое файла сертификата
        /// </summary>
        public byte[] ByteContent { get; set; }

        #region COMPARE
        /// <summary>
        /// Compares Subject, Password, all four paths and the two existence flags. Found, Content
        /// and ByteContent do not take part.
        /// </summary>
        public static bool operator ==(SSLFileCertificate current, SSLFileCertificate another)
        {
            if ((object)current == null && (object)another == null) return true;
            if ((object)current == null && (object)another != null) return false;
            if ((object)current != null && (object)another == null) return false;
            if ((object)current != null && (object)another != null)
            {
                if (current.Subject == another.Subject &&
                   current.Password == another.Password &&
                   current.FilePath == another.FilePath &&
                   current.PrivateKeyFilePath == another.PrivateKeyFilePath &&
                   current.CACertificateFilePath == another.CACertificateFilePath &&
                   current.CACertificatePrivateKeyFilePath == another.CACertificatePrivateKeyFilePath &&
                   current.PrivateKeyFound == another.PrivateKeyFound &&
                   current.CACertificateFound == another.CACertificateFound)
                    return true;
            }
            return false;
        }
        public static bool operator !=(SSLFileCertificate current, SSLFileCertificate another)
        {
            return !(current == another);
        }
        public static bool Equals(SSLFileCertificate current, SSLFileCertificate another)
        {
            return current == another;
        }
        #endregion
    }

    public class SSLStoreCertificate : SSLCertificate
    {
        public string Store { get; set; } = string.Empty;
        /// <summary>
        /// Holds the name of a StoreLocation value as a string, with LocalMachine as the default.
        /// </summary>
        public string Location { get; set; } = System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine.ToString();

        public SSLStoreCertificate()
            : base(CERTIFICATE_SOURCE.store)
        {
        }
        /// <summary>
        /// Найти связанный контекст 
        /// </summary>
        public override void GetExists()
        {
            // Found and Context are cleared first, so a failed or skipped lookup leaves both
            // empty. An empty Store name skips the lookup entirely.
            Found = false;
            Context = null;
            if (!string.IsNullOrEmpty(Store))
            {
                System.Security.Cryptography.X509Certificates.X509Store store = null;
                try
                {
                    
                    // The store is opened under LocalMachine; the Location property is not read
                    // here. OpenExistingOnly makes Open throw if the named store does not exist,
                    // and the catch below then leaves Found false.
                    store = new System.Security.Cryptography.X509Certificates.X509Store(this.Store, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
                    store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.OpenExistingOnly);
                    // validOnly is false, so expired or untrusted certificates whose subject
                    // matches are found too. When several match, the first is used.
                    System.Security.Cryptography.X509Certificates.X509Certificate2Collection findresult =
                        store.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindBySubjectDistinguishedName, this.Subject, false);
                    if (findresult.Count > 0)
                    {
                        this.Context = findresult[0];
                        Found = true;
                        var parts = SSLCertificateService.ParseSubject(this.Subject);
                        // Concatenating with "" turns a null Value into an empty string, so a
                        // subject without O or CN gives "" rather than null.
                        this.Organization = "" + parts.Find(p => p.Key == "O").Value;
                        this.CommonName = "" + parts.Find(p => p.Key == "CN").Value;
                    }
                }
                catch (Exception ex)
                {
                    string err = ex.Message;
                }
                // The store is closed only if it was opened, so a failure in the constructor or in
                // Open does not lead to a second error here.
                if (store != null)
                {
                    if (store.IsOpen)
                    {
                        store.Close();
                    }
                }
            }
        }

        public override void Copy(SSLCertificate source)
        {
            // Copies Store and Location only when source is an SSLStoreCertificate; the base class
            // handles the shared members.
            base.Copy(source);
            SSLStoreCertificate fileCert = source as SSLStoreCertificate;
            if (fileCert != null)
            {
                this.Store = fileCert.Store;
                this.Location = fileCert.Location;
            }
        }

        #region COMPARE
        /// <summary>
        /// Compares Subject, Password, Store and Location. Found and Context are ignored, so a
        /// certificate looked up with GetExists equals one that was never looked up.
        /// </summary>
        public static bool operator ==(SSLStoreCertificate current, SSLStoreCertificate another)
        {
            if ((object)current == null && (object)another == null) return true;
            if ((object)current == null && (object)another != null) return false;
            if ((object)current != null && (object)another == null) return false;
            if ((object)current != null && (object)another != null)
            {
                if (current.Subject == another.Subject &&
                    current.Password == another.Password &&
                    current.Store == another.Store &&
                    current.Location == another.Location)
                    return true;
            }
            return false;
        }
        public static bool operator !=(SSLStoreCertificate current, SSLStoreCertificate another)
        {
            return !(current == another);
        }
        public static bool Equals(SSLStoreCertificate current, SSLStoreCertificate another)
        {
            return current == another;
        }
        #endregion

    }
}
