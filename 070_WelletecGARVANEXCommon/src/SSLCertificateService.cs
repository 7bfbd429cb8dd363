/*
 * Builds a certificate pair for a site and edits the Kestrel.Endpoints section of an ASP.NET Core
 * style JSON configuration. GenerateCert uses a root CA passed in, reuses a matching one from the
 * output folder, or makes a new self-signed one, then issues a leaf TLS certificate signed by it
 * and writes PEM files. The JSON helpers read endpoints with ParseConfigData and add, replace,
 * remove or re-point them through Newtonsoft.Json, returning updated text that the file-level
 * wrappers write back. The remaining methods list machine certificate stores, load certificates
 * and keys from files, and test a running site over HTTPS with the CA as its only trust root. The
 * static OU value is shared by every leaf subject.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace Welletec.GARVANEX.Common
{
    public class SSLCertificateService
    {
        /// <summary>
        /// Public and mutable, so any caller may change it; it is read each time GenerateCert
        /// builds a leaf subject, where it becomes the OU part, and it never appears in the root CA
        /// subject.
        /// </summary>
        public static string OU = $"Welletec-GARVANEX-Console-v5";

        /// <summary>
        /// The ref names come in as optional base names or paths and are cleaned first; on success
        /// each is replaced by the full path of the file written. For example, path "/certs",
        /// siteAddress "site.local" and empty names give "/certs/site.local.crt",
        /// "/certs/site.local.private.key" and "/certs/site.local.CA.crt". On failure they keep
        /// their cleaned base names, and exceptions inside the try come back as (false, message).
        /// </summary>
        public static (bool updated, string message) GenerateCert(X509Certificate2 rootCert, string orgName, string siteAddress, string ip, string path, string password,
            ILogger logger, ref string rootCAName, ref string publicKeyName, ref string privateKeyName)
        {
            // Empty names fall back to defaults built from siteAddress; the ".private" and ".CA"
            // suffixes keep the three files apart in one folder.
            publicKeyName = GetClearFileName(publicKeyName, siteAddress);
            privateKeyName = GetClearFileName(privateKeyName, $"{siteAddress}.private");
            rootCAName = GetClearFileName(rootCAName, $"{siteAddress}.CA");

            try
            {
                // Five years applies only to a newly made root; the leaf's end date is recomputed
                // from the root's NotAfter further down.
                var defaultExpirationDate = DateTimeOffset.UtcNow.AddYears(5);
                X509Certificate2? rootCAKey = null;
                // With no root passed in, a root file from an earlier run is reused if it names
                // the same site and organisation, so clients that already trust it keep verifying
                // the new leaf.
                if (rootCert == null)
                {
                    var rootCAFileName = Path.Combine(path, $"{rootCAName}.crt");
                    if (File.Exists(rootCAFileName))
                    {
                        var rootResult = GetFromCrtFile(rootCAFileName);
                        if (rootResult.cert != null)
                        {
                            // Find on a list of pairs returns a default pair when the key is
                            // absent, and its null Value becomes an empty string; with duplicate
                            // keys the first one wins.
                            var subjectParts = ParseSubject(rootResult.cert.Subject);
                            var cn = subjectParts.Find(p => p.Key == "CN").Value ?? "";
                            var o = subjectParts.Find(p => p.Key == "O").Value ?? "";
                            if (cn.LikeAs(siteAddress) && o.LikeAs(orgName))
                            {
                                CommonData.ConsoleInfo($"Файл корневого сертификата организации {orgName} найден.");
                                // SaveCertificate writes only the certificate, so a root made here
                                // comes back without a key and is paired with its key file below.
                                if (rootResult.cert.HasPrivateKey)
                                {
                                    rootCAKey = rootResult.cert;
                                    CommonData.ConsoleInfo($"Файл корневого сертификата {rootCAFileName} содержит PrivateKey и не будет создан заново.");
                                }
                                else
                                {
                                    CommonData.ConsoleInfo($"Файл корневого сертификата {rootCAFileName} не содержит PrivateKey");
                                    // The same name SavePrivateKey uses when it writes a new
                                    // root's key.
                                    var privatrKeyFileName = Path.Combine(path, $"{rootCAName}.private.key");
                                    if (File.Exists(privatrKeyFileName))
                                    {
                                        CommonData.ConsoleInfo($"Найден файл PrivateKey {privatrKeyFileName}. Выполняется проверка... ");
                                        // GetRSAFromFile returns null when the first line has no
                                        // recognised PEM label or the import fails, which leads to
                                        // a new root.
                                        var pKey = GetRSAFromFile(privatrKeyFileName);
                                        if (pKey != null)
                                        {
                                            try
                                            {
                                                // The certificate is exported as plain DER and
                                                // loaded again, and the key is attached to that
                                                // copy; CopyWithPrivateKey throws when the key does
                                                // not match the certificate's public key, and the
                                                // empty catch then leaves rootCAKey null, so a new
                                                // root is made.
                                                var rootCertPkey = rootResult.cert.Export(X509ContentType.Cert);
                                                var singlePcx = new X509Certificate2(rootCertPkey, (string?)null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                                                var cwpk = singlePcx.CopyWithPrivateKey(pKey);
                                                if (cwpk.HasPrivateKey)
                                                {
                                                    rootCAKey = cwpk;
                                                    CommonData.ConsoleInfo($"Найденный файл PrivateKey {privatrKeyFileName} соответствует найденному корневому сертификату.\n" +
                                                                           $"Файл корневого сертификата {rootCAFileName} не будет создан заново.");
                                                }
                                            }
                                            catch { }
                                        };
                                    }
                                }                               
                            }
                        }
                    }
                    // Reached when the root file is missing or unreadable, its CN or O differ, or
                    // no usable key was found; the existing root .crt and key file are
                    // overwritten, so leaves signed by the old root no longer chain to the files
                    // on disk.
                    if (rootCAKey == null)
                    {
                        CommonData.ConsoleInfo($"Файл корневого сертификата и PrivateKey будут созданы заново.");
                        RSA rootPrivateKey = RSA.Create(2048);
                        var rootDistinguishedName = $"C = RU,O = {orgName},CN = {siteAddress}";
                        // The CN and O written here are the same two inputs the reuse check
                        // compares on the next run.
                        var rootCARequest = new CertificateRequest(rootDistinguishedName, rootPrivateKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                        // CA flag set, no path-length limit, marked critical; certReq.Create
                        // refuses an issuer whose basic constraints say it is not a CA.
                        rootCARequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                        // This subject key identifier is what the leaf later copies into its
                        // authority key identifier.
                        rootCARequest.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(rootCARequest.PublicKey, false));

                        // Valid from one day back, so a verifier whose clock lags by up to a day
                        // still treats it as current.
                        rootCAKey = rootCARequest.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), defaultExpirationDate);
                        SaveCertificate(rootCAKey, Path.Combine(path, $"{rootCAName}.crt"));
                        SavePrivateKey(rootPrivateKey, Path.Combine(path, $"{rootCAName}.private.key"));
                    }
                }
                else
                {
                    // A supplied root must carry its private key, since certReq.Create signs with
                    // it; without one Create throws and the outer catch reports it.
                    rootCAKey = rootCert;
                }

                // A fresh 2048-bit leaf key is made on every call, even when the root is reused.
                var privateKey = RSA.Create(2048);
                var distinguishedName = $"C = RU,O = {orgName},OU = {OU},CN = {siteAddress}";
                CommonData.ConsoleInfo($"Создаем конечный сертификат {distinguishedName}");

                var certReq = new CertificateRequest(distinguishedName, privateKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                // Marks the leaf as an end entity: CA false, no path-length limit, not critical.
                certReq.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
                certReq.CertificateExtensions.Add(
                    new X509KeyUsageExtension(
                        X509KeyUsageFlags.DataEncipherment | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.NonRepudiation | X509KeyUsageFlags.DigitalSignature,
                        false));
                certReq.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(certReq.PublicKey, false));
                // A root with no subject key identifier gives a leaf without an authority key
                // identifier.
                var rootCAski = rootCAKey.Extensions.ToList().Find(ext => ext is X509SubjectKeyIdentifierExtension);
                if (rootCAski != null)
                {
                    // RawData is the DER OCTET STRING of the identifier, a tag byte and a one-byte
                    // length followed by the key id, so skipping two bytes leaves the bare id.
                    // With the default 20-byte SHA-1 identifier, RawData is 22 bytes, realSKI 20
                    // and the new array 24.
                    var derST = rootCAski.RawData;
                    var realSKI = new ArraySegment<byte>(derST, 2, derST.Length - 2);
                    var authorityKeyIdentifier = new byte[realSKI.Count + 4]; // For some reason, we have to prop it up 
                    // The four prefix bytes wrap the id as an AuthorityKeyIdentifier SEQUENCE
                    // (0x30, length 0x16 = 22) holding a context-specific [0] keyIdentifier (0x80,
                    // length 0x14 = 20); these fixed lengths only fit a 20-byte id.
                    authorityKeyIdentifier[0] = 0x30;
                    authorityKeyIdentifier[1] = 0x16;
                    authorityKeyIdentifier[2] = 0x80;
                    authorityKeyIdentifier[3] = 0x14;
                    realSKI.CopyTo(authorityKeyIdentifier, 4);
                    certReq.CertificateExtensions.Add(new X509Extension("2.5.29.35", authorityKeyIdentifier, false));
                }
                var domainName = NetworkFunctions.GetDomainName();
                var sanBuilder = new SubjectAlternativeNameBuilder();
                // The bare name and a one-level wildcard both go into the SAN, so the leaf covers
                // siteAddress and its direct subdomains.
                sanBuilder.AddDnsName(siteAddress);
                CommonData.ConsoleInfo($"В сертификат добавлен DNS {siteAddress}");
                sanBuilder.AddDnsName("*." + siteAddress);
                CommonData.ConsoleInfo($"В сертификат добавлен DNS *.{siteAddress}");
                if (!ip.Empty())
                {
                    var ips = ip.Split($";", StringSplitOptions.RemoveEmptyEntries);
                    foreach (var ipAd in ips)
                    {
                        sanBuilder.AddIpAddress(IPAddress.Parse(ipAd.Trim()));
                        CommonData.ConsoleInfo($"В сертификат добавлен IP-address {ipAd}");
                    }
                }
                certReq.CertificateExtensions.Add(sanBuilder.Build());

                // The serial is the 8 bytes BitConverter gives for the binary form of the current
                // local time.
                var serialNumber = BitConverter.GetBytes(DateTime.Now.ToBinary());
                // The leaf ends one hour before the root; CertificateRequest.Create rejects a
                // notAfter later than the issuer's NotAfter.
                defaultExpirationDate = rootCAKey.NotAfter.AddHours(-1);
                // Create with an issuer returns the signed leaf without an attached private key,
                // which is why the key is saved separately next.
                var publicKey = certReq.Create(rootCAKey, DateTimeOffset.UtcNow.AddDays(-1), defaultExpirationDate, serialNumber);
                try
                {
                    // With a non-empty password SaveCertificate writes the bytes Export returns
                    // instead of PEM text.
                    SaveCertificate(publicKey, Path.Combine(path, $"{publicKeyName}.crt"), password);

                    SavePrivateKey(privateKey, Path.Combine(path, $"{privateKeyName}.key"));
                    // The message is built from bare file names; the ref values become full paths
                    // only afterwards.
                    publicKeyName = $"{publicKeyName}.crt";
                    privateKeyName = $"{privateKeyName}.key";
                    rootCAName = $"{rootCAName}.crt";
                    var message = $"Ключи {publicKeyName} и {privateKeyName} сохранены в папке {path}";
                    publicKeyName = Path.Combine(path, publicKeyName);
                    privateKeyName = Path.Combine(path, privateKeyName);
                    rootCAName = Path.Combine(path, rootCAName);
                    CommonData.ConsoleInfo("Все необходимые для работы сертификата файлы созданы.");
                    return (true, message);
                }
                catch (Exception ex)
                {
                    // Failures at this point come after the root files and the leaf are made, and
                    // are reported with a message distinct from creation failures.
                    return (false, $"Ошибка сохранения файлов сертификата: {ex.Message}");
                }
            }
            catch (Exception ex)
            {
                return (false, $"Ошибка при создании сертификата: {ex.Message}");
            }
        }

        public static void GenerateCertificateLinux()
        {
        }

        /// <summary>
        /// Copies the password one char at a time into a SecureString for the Export overload that
        /// takes one; a null password throws at ToCharArray.
        /// </summary>
        private static SecureString GetPasswordSecureString(string password)
        {
            var secureString = new SecureString();
            var charArray = password.ToCharArray();
            foreach (var _char in charArray)
            {
                secureString.AppendChar(_char);
            }
            return secureString;
        }

        /// <summary>
        /// An empty password gives PEM text: header, base64 of the DER bytes broken by
        /// InsertLineBreaks, footer. Any other password writes the bytes from Export(Cert,
        /// password). Either way an existing file is overwritten.
        /// </summary>
        private static void SaveCertificate(X509Certificate2 cert, string filePath, string password = "")
        {
            var builder = new StringBuilder();
            builder.AppendLine("-----BEGIN CERTIFICATE-----");
            builder.AppendLine(Convert.ToBase64String(cert.RawData, Base64FormattingOptions.InsertLineBreaks));
            builder.AppendLine("-----END CERTIFICATE-----");
            if (password.Empty())
            {
                File.WriteAllText(filePath, builder.ToString());
            }
            else
            {
                var secured = GetPasswordSecureString(password);
                File.WriteAllBytes(filePath, cert.Export(X509ContentType.Cert, secured));
            }
        }


        private static void SavePrivateKey(RSA key, string filePath)
        {
            // For an RSA key SignatureAlgorithm is "RSA", giving the "BEGIN RSA PRIVATE KEY"
            // label, which matches the PKCS#1 bytes from ExportRSAPrivateKey and is one of the
            // labels GetRSAFromFile accepts.
            var keyHead = key.SignatureAlgorithm.ToUpper();
            var builder = new StringBuilder();
            builder.AppendLine($"-----BEGIN {keyHead} PRIVATE KEY-----");
            builder.AppendLine(Convert.ToBase64String(key.ExportRSAPrivateKey(), Base64FormattingOptions.InsertLineBreaks));
            builder.AppendLine($"-----END {keyHead} PRIVATE KEY-----");
            File.WriteAllText(filePath, builder.ToString());
        }

        /// <summary>
        /// Example: "CN=site.local, O=Org, C=RU" gives ("CN","site.local"), ("O","Org"),
        /// ("C","RU"); "/C=RU/O=Org/CN=site" is split on slashes and its empty first piece is
        /// dropped. A slash anywhere in the subject selects slash splitting, and duplicate keys are
        /// kept in order.
        /// </summary>
        public static List<KeyValuePair<string, string>> ParseSubject(string subject)
        {
            // Разделить строку subject по символу "/" для linux
            var keyValuePairs = subject.Split($"/");
            // Если элементов 1, то разделить строку subject по запятым ","
            if (keyValuePairs.Count() <= 1)
                keyValuePairs = subject.Split(",");

            var prs = new List<KeyValuePair<string, string>>();
            foreach (var pair in keyValuePairs)
            {
                // Splits at the first "=", so a value may itself contain "="; pieces without "="
                // are skipped, and both key and value are trimmed.
                var index = pair.IndexOf("=");
                if (index >= 0)
                {
                    var p = new KeyValuePair<string, string>(pair.Substring(0, index).Trim(), pair.Substring(index + 1).Trim());
                    prs.Add(p);
                }
            }
            return prs;
        }

        /// <summary>
        /// Example: "/certs/server.PEM" gives "server"; "site.local" keeps ".local" because it is
        /// not a listed extension; "a.crt.key" loses only ".key". The directory part is always
        /// removed, and an empty name takes defaultName.
        /// </summary>
        private static string GetClearFileName(string fileName, string defaultName)
        {
            if (fileName.Empty())
            {
                fileName = defaultName;
            }
            fileName = Path.GetFileName(fileName);
            var fileExtension = Path.GetExtension(fileName).ToLower();
            if (!fileExtension.Empty())
            {
                // Drops the leading dot so the lowercased extension can be compared with the list.
                fileExtension = fileExtension.Substring(1);
                if (new string[] { "crt", "key", "pem", "cer", "pfx", "der", "arm", "p12", "p7b", "p7c" }.Contains(fileExtension))
                {
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                }
            }
            return fileName;
        }

        /// <summary>
        /// Each Kestrel.Endpoints entry is a JProperty; names starting with "https" in any case are
        /// always read, and names starting with "http" only when httpsOnly is false. An https
        /// endpoint is returned only when one of its properties whose name contains "certif" holds
        /// an object, while plain http endpoints are added from inside the property loop. Malformed
        /// JSON or a missing section returns what was collected so far, possibly empty, and nothing
        /// escapes the outer catch.
        /// </summary>
        public static List<HttpEndpoint> ParseConfigData(string json, bool httpsOnly = true)
        {
            var endpoints = new List<HttpEndpoint>();
            try
            {
                dynamic data = Newtonsoft.Json.Linq.JObject.Parse(json);

                string eName = string.Empty;
                string eValue = string.Empty;
                if (data?.Kestrel?.Endpoints != null)
                {
                    dynamic eps = data.Kestrel.Endpoints;
                    if (eps != null)
                    {
                        foreach (var ep in eps)
                        {
                            eName = ep.Name ?? "";
                            if (eName.ToLower().StartsWith("https") || (!httpsOnly && eName.ToLower().StartsWith("http")))
                            {
                                var iEndpoint = new HttpEndpoint(eName, true, false);
                                SSLFileCertificate? certFileSettings = null;
                                SSLStoreCertificate? certStoreSettings = null;
                                // The source stays create when the certificate block has no Source
                                // or an unknown one.
                                var certSource = CERTIFICATE_SOURCE.create;
                                try
                                {
                                    foreach (var subProp in ((JObject)ep.Value).Properties())
                                    {
                                        eName = subProp.Name ?? "";
                                        eValue = subProp.Value?.ToString() ?? "";
                                        // Url is matched through LikeAs for both http and https
                                        // endpoints.
                                        if (eName.LikeAs("Url"))
                                        {
                                            iEndpoint.Url = eValue;
                                        }
                                        // Decided by the endpoint's own name, not by eName, which
                                        // now holds the current property name.
                                        if (iEndpoint.EndpointName.ToLower().StartsWith("https"))
                                        {
                                            iEndpoint.Https = true;
                                            if (eName.ToLower().Contains("certif"))
                                            {
                                                // A non-object certificate value makes this cast
                                                // throw; the catch below ends the loop for this
                                                // endpoint, which is then dropped unless an earlier
                                                // block was read.
                                                JObject o = (JObject)subProp.Value;
                                                if (o != null)
                                                {
                                                    // Both settings objects are created together, so
                                                    // certStoreSettings is non-null whenever
                                                    // certFileSettings is; a second matching block
                                                    // replaces both.
                                                    certFileSettings = new SSLFileCertificate();
                                                    certStoreSettings = new SSLStoreCertificate();
                                                    foreach (var cSubProp in o.Properties())
                                                    {
                                                        eName = cSubProp.Name ?? "";
                                                        eValue = cSubProp.Value?.ToString() ?? "";
                                                        if (eName.LikeAs("Path"))
                                                        {
                                                            certFileSettings.FilePath = eValue;
                                                        }
                                                        else if (eName.LikeAs("KeyPath"))
                                                        {
                                                            certFileSettings.PrivateKeyFilePath = eValue;
                                                        }
                                                        else if (eName.LikeAs("Source"))
                                                        {
                                                            // Example: "Store" selects store; "File", "create"
                                                            // or any other value selects create.
                                                            switch (eValue.ToLower())
                                                            {
                                                                case "create":
                                                                case "file":
                                                                    certSource = CERTIFICATE_SOURCE.create;
                                                                    break;
                                                                case "store":
                                                                    certSource = CERTIFICATE_SOURCE.store;
                                                                    break;
                                                                default:
                                                                    certSource = CERTIFICATE_SOURCE.create;
                                                                    break;
                                                            }
                                                        }
                                                        else if (eName.LikeAs("Store"))
                                                        {
                                                            certStoreSettings.Store = eValue;
                                                        }
                                                        else if (eName.LikeAs("Location"))
                                                        {
                                                            certStoreSettings.Location = eValue;
                                                        }
                                                        else if (eName.LikeAs("Subject"))
                                                        {
                                                            certStoreSettings.Subject = eValue;
                                                        }
                                                        else if (eName.LikeAs("CACertificatePath"))
                                                        {
                                                            certFileSettings.CACertificateFilePath = eValue;
                                                        }
                                                        else if (eName.LikeAs("Password"))
                                                        {
                                                            certFileSettings.Password = eValue;
                                                            certStoreSettings.Password = eValue;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (!httpsOnly && iEndpoint.EndpointName.ToLower().StartsWith("http"))
                                        {
                                            iEndpoint.Https = false;
                                            endpoints.Add(iEndpoint);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any failure inside one endpoint keeps what was read before
                                    // it and goes on to the check below.
                                    var emsg = ex.Message;
                                }

                                // An https endpoint without a certificate object is not returned.
                                if (iEndpoint.Https && certFileSettings != null)
                                {
                                    // Store and Location both set promote the source to store even
                                    // when Source said otherwise; for example Store "My" and
                                    // Location "LocalMachine" with Source "file" end as store.
                                    if (certSource != CERTIFICATE_SOURCE.store && !certStoreSettings.Store.Empty() && !certStoreSettings.Location.Empty())
                                    {
                                        certSource = CERTIFICATE_SOURCE.store;
                                    }
                                    certFileSettings.GetExists();
                                    if (certStoreSettings != null)
                                    {
                                        certStoreSettings.GetExists();
                                    }
                                    iEndpoint.Source = certSource;
                                    iEndpoint.FileCertificate = certFileSettings;
                                    iEndpoint.StoreCertificate = certStoreSettings;
                                    endpoints.Add(iEndpoint);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {}
            return endpoints;
        }

        /// <summary>
        /// Returns false without writing when the file is missing; otherwise the file is rewritten
        /// with GetConfigWithEndpoints's output, which is the input unchanged when there is no
        /// Kestrel.Endpoints section. Malformed JSON makes DeserializeObject throw out of this
        /// method.
        /// </summary>
        public static bool SaveEndpoints(string configPath, List<HttpEndpoint> endpoints)
        {
            if (File.Exists(configPath))
            {
                string json = File.ReadAllText(configPath);
                json = GetConfigWithEndpoints(json, endpoints);
                File.WriteAllText(configPath, json);
                return true;
            }
            return false;
        }

        /// <summary>
        /// For each endpoint, the JSON from GetText replaces the value of an existing entry of the
        /// same name or is added under that name, and SavedInConfigFile becomes true either way.
        /// Lookups use SelectToken with the endpoint name as a path segment. Returns the whole
        /// document serialized again, or the input unchanged when it is not a JSON object or has no
        /// Kestrel.Endpoints.
        /// </summary>
        public static string GetConfigWithEndpoints(string json, List<HttpEndpoint> endpoints)
        {
            string JsonTxt = string.Empty;
            var json_configData = JsonConvert.DeserializeObject(json) as JObject;
            if (json_configData != null)
            {
                var jt_Endpoints = json_configData?.SelectToken("Kestrel.Endpoints");
                if (jt_Endpoints != null)
                {
                    var e = jt_Endpoints.ToString();
                    var jo_Endpoints = JObject.FromObject(jt_Endpoints);
                    foreach (var cnfEP in endpoints)
                    {
                        // GetText must return valid JSON; otherwise JToken.Parse throws and the
                        // exception leaves this method.
                        JsonTxt = cnfEP.GetText();
                        var jtToModify = json_configData.SelectToken($"Kestrel.Endpoints.{cnfEP.EndpointName}");
                        if (jtToModify != null)
                        {
                            var jtEpMod = JToken.Parse(JsonTxt);
                            if (jtEpMod != null)
                            {
                                jtToModify.Replace(jtEpMod);
                                cnfEP.SavedInConfigFile = true;
                            }
                        }
                        else
                        {
                            var jtEp = JToken.Parse(JsonTxt);
                            if (jtEp != null)
                            {
                                jo_Endpoints = JObject.FromObject(jt_Endpoints);
                                jo_Endpoints.Add(cnfEP.EndpointName, jtEp);
                                // After a new name is added, the working copy replaces the whole
                                // section. jt_Endpoints then refers to the new section, and the
                                // later SelectToken calls read from it.
                                var jtEpsFixed = JToken.Parse(jo_Endpoints.ToString());
                                if (jtEpsFixed != null)
                                {
                                    jt_Endpoints.Replace(jtEpsFixed);
                                    jt_Endpoints = jtEpsFixed;
                                    cnfEP.SavedInConfigFile = true;
                                }
                            }
                        }
                    }

                    var updated = json_configData?.ToString() ?? "";
                    Console.WriteLine($"Saved Config: \n{updated}");
                    return updated;
                }
            }
            return json;
        }

        /// <summary>
        /// True only when AddHttpEndpoint added an endpoint and the file was written; a missing
        /// file, a port already in use, bad JSON or an I/O error all give false, and the reason is
        /// not passed on.
        /// </summary>
        public static bool AddEndpointToConfigFile(string configPath, HttpEndpoint newEndpoint)
        {
            if (File.Exists(configPath))
            {
                try
                {
                    string json = File.ReadAllText(configPath);
                    var (updated, res, message) = AddHttpEndpoint(json, newEndpoint);
                    if (res)
                    {
                        // если добавили что-то, то обновим файл конфигурации
                        Console.WriteLine($"Saved Config: \n{updated}");
                        File.WriteAllText(configPath, updated);
                        return true;
                    }
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Refuses, returning the input JSON, when a parsed endpoint already has the same
        /// PortNumber. A name clash in any case gets "_1", "_2" and so on appended: with "Http" and
        /// "http_1" present, "Http" becomes "Http_2". Missing Kestrel or Endpoints objects are
        /// created, and success returns indented JSON.
        /// </summary>
        public static (string updatedConfigJson, bool result, string message) AddHttpEndpoint(string json, HttpEndpoint newEndpoint)
        {
            var newHttpName = newEndpoint.EndpointName;
            var port = newEndpoint.PortNumber;
            var eps = ParseConfigData(json, false); // получаем все конечные точки (и Http, и Https)
            if (eps != null)
            {
                // проверим на наличие Http точки на заданном порту
                var findedHttpPoint = eps.Find(eP => eP.PortNumber == port);
                if (findedHttpPoint != null)
                {
                    return (json, false, $"Уже добавлена Http{(findedHttpPoint.Https ? "s" : "")}Point порт {port}"); // добавлять точку не нужно - на порту в config.json есть прослушивание
                }
                // проверим, есть ли в config.json такое имя точки, если есть, изменим его для добавления новой
                var newEeName = eps.Any(eP => eP.EndpointName.Equals(newHttpName, StringComparison.InvariantCultureIgnoreCase));
                int hei = 0;
                while (newEeName)
                {
                    newHttpName = $"{newEndpoint.EndpointName}_{++hei}";
                    newEeName = eps.Any(eP => eP.EndpointName.Equals(newHttpName, StringComparison.InvariantCultureIgnoreCase));
                }
            }
            // The chosen name is written back into newEndpoint before any later failure, so the
            // caller sees it even when the addition fails.
            newEndpoint.EndpointName = newHttpName;
            try
            {
                // Генерируем JSON для новой конечной точки
                string importHttpEpText = newEndpoint.GetText();
                var jo = JsonConvert.DeserializeObject<JObject>(json);
                if (jo == null)
                {
                    return (json, false, "Неверный формат JSON");
                }
                // When Kestrel exists but is not an object, the cast gives null and a new Kestrel
                // object replaces it.
                var jt = jo.SelectToken($"Kestrel.Endpoints");
                if (jt == null)
                {
                    var jot = jo.SelectToken($"Kestrel") as JObject;
                    if (jot == null)
                    {
                        jot = new JObject();
                        jo["Kestrel"] = jot;
                    }
                    jot["Endpoints"] = new JObject();
                    jt = jot["Endpoints"];
                }
                // An Endpoints value that is not an object ends with the "not found or wrong
                // format" result.
                var oEps = jt as JObject;
                if (oEps != null)
                {
                    var jt2 = JToken.Parse(importHttpEpText);
                    if (jt2 != null)
                    {
                        // Index assignment adds the entry, or replaces one of the same name.
                        oEps[newHttpName] = jt2;
                        string updatedConfigData = jo.ToString(Newtonsoft.Json.Formatting.Indented);
                        return (updatedConfigData, true, "");
                    }
                }
                return (json, false, "Не найден раздел Kestrel.Endpoints или он имеет неверный формат");
            }
            catch (Exception ex)
            {
                return (json, false, ex.Message);
            }
        }

        /// <summary>
        /// Wraps name, port and https flag into an HttpEndpoint marked Updated and delegates; the
        /// name may still get a suffix there.
        /// </summary>
        public static (string updatedConfigJson, bool result, string message) AddHttpEndpoint(string json, string httpName, int httpPort, bool https = false)
        {
            var hp = new HttpEndpoint(httpName, false, https) { Updated = true, PortNumber = httpPort };
            return AddHttpEndpoint(json, hp);
        }

        /// <summary>
        /// Removes every Kestrel.Endpoints entry whose name starts with "https" in any case. At
        /// least one removed gives (true, "", updated JSON); a section with no https names gives
        /// (false, message, ""); no section, or input that is not an object, gives (true, message,
        /// original JSON); a parse error gives (false, message, "").
        /// </summary>
        public static (bool result, string message, string commentedJson) RemoveAllHttpsEndpoints(string json)
        {
            try
            {
                dynamic? jo = JsonConvert.DeserializeObject(json) as JObject;
                var httpsEndpoints = jo?.Kestrel?.Endpoints;
                // Names are gathered first and removed in a second loop, so the section is not
                // altered while it is being enumerated.
                var removeItems = new List<string>();
                if (httpsEndpoints != null)
                {
                    foreach (var httpsEp in httpsEndpoints)
                    {
                        if (httpsEp?.Name != null && httpsEp.Name.ToLower().StartsWith("https"))
                        {
                            var eeps = jo?.SelectToken($"Kestrel.Endpoints.{httpsEp.Name}");
                            if (eeps != null)
                            {
                                removeItems.Add(httpsEp.Name);
                            }
                        }
                    }

                    if (removeItems.Count > 0)
                    {
                        foreach (var prop in removeItems)
                        {
                            // Property lookup is by exact name; the gathered names came from this
                            // same object, so they match.
                            var epToRemove = httpsEndpoints.Property(prop ?? "");
                            if (epToRemove != null)
                            {
                                epToRemove.Remove();
                            }
                        }
                        string cData = jo?.ToString() ?? "";
                        Console.WriteLine($"Commented config: \n{cData}");
                        return (true, string.Empty, cData);
                    }
                    else
                    {
                        return (false, "Нет конечных точек Https в файле конфигурации", string.Empty);
                    }
                }
                else
                {
                    return (true, "Нет конечных точек Kestrel Https в файле конфигурации", json);
                }
            }
            catch (Exception ex)
            {
                return (false, $"ResetHttps error: " + ex.Message, string.Empty);
            }
        }

        /// <summary>
        /// Removes the named entries from Kestrel.Endpoints whether http or https, by exact
        /// case-sensitive name; names not present are skipped and the call still succeeds.
        /// removeEndpoints must not be null, because Count is read before the try, and empty json
        /// or an empty list returns (false, message, original json).
        /// </summary>
        public static (bool result, string message, string commentedJson) RemoveHttpsEndpoints(string json, List<HttpEndpoint> removeEndpoints)
        {
            if (!string.IsNullOrEmpty(json) && removeEndpoints.Count > 0)
            {
                try
                {
                    dynamic? jo = JsonConvert.DeserializeObject(json) as JObject;
                    var httpsEndpoints = jo?.Kestrel?.Endpoints;
                    if (httpsEndpoints != null)
                    {
                        foreach (var xep in removeEndpoints) // перебираем запрошенные для удаления конечные точки 
                        {
                            var epToRemove = httpsEndpoints.Property(xep.EndpointName ?? "");
                            if (epToRemove != null)
                            {
                                epToRemove.Remove();
                            }
                        }
                        string cData = jo?.ToString() ?? "";
                        Console.WriteLine($"Commented config: \n{cData}");
                        return (true, string.Empty, cData);
                    }
                    else
                    {
                        return (false, "Нет конечных точек Kestrel Https в файле конфигурации", string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    return (false, $"RemoveEndpoint error: " + ex.Message, string.Empty);
                }
            }
            else
                return (false, $"empty json or empty removeEndpoints", json);
        }

        /// <summary>
        /// Finds the entry whose name equals ePoint.EndpointName exactly (ordinal, case-sensitive),
        /// then overwrites the first property LikeAs "Url" with ePoint.Url, or adds a "Url"
        /// property when there is none. No matching name or empty json falls through to the
        /// not-found result with the input json; a missing section returns (false, message, "").
        /// </summary>
        public static (bool result, string message, string commentedJson) UpdateEndpointUrl(string json, HttpEndpoint ePoint)
        {
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    dynamic? jo = JsonConvert.DeserializeObject(json) as JObject;
                    var httpEndpoints = jo?.Kestrel?.Endpoints;
                    if (httpEndpoints != null)
                    {
                        foreach (var ep in httpEndpoints)
                        {
                            string epName = ep.Name ?? "";
                            if (epName.Equals(ePoint.EndpointName))
                            {
                                try
                                {
                                    bool upd = false;
                                    // A non-object endpoint value makes this cast throw; the empty
                                    // catch continues the loop, which then ends in the not-found
                                    // result.
                                    var jp = (JObject)ep.Value;
                                    foreach (var pp in jp.Properties())
                                    {
                                        epName = pp.Name ?? "";
                                        var epValue = pp.Value?.ToString();
                                        if (epName.LikeAs("Url"))
                                        {
                                            upd = true;
                                            pp.Value = ePoint.Url;
                                            // Only the first Url-like property is changed.
                                            break;
                                        }
                                    }
                                    if (!upd)
                                    {
                                        var up = new JProperty("Url", ePoint.Url);
                                        jp.Add(up);
                                    }
                                    string cData = jo?.ToString() ?? "";
                                    Console.WriteLine($"Commented config: \n{cData}");
                                    return (true, string.Empty, cData);
                                }
                                catch { }
                            }
                        }
                    }
                    else
                    {
                        return (false, $"Нет конечных точек Kestrel Http/Https в файле конфигурации", string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    return (false, $"RemoveEndpoint error: " + ex.Message, string.Empty);
                }
            }
            return (false, $"Не найдена конечная точка {ePoint.EndpointName}", json);
        }

        public static void SaveCertificatePem(X509Certificate2 cert, string path, string fileName)
        {
        }

        /// <summary>
        /// Accepts a file only when it has at least three lines and its first line contains one of
        /// the listed PEM labels; ImportFromPem then reads it. On success the RSA is returned
        /// undisposed and the caller owns it; on a rejected label or failed import it is disposed
        /// and null returned. A public-key file imports too, giving an RSA with no private part,
        /// and file read errors are not caught here.
        /// </summary>
        public static RSA? GetRSAFromFile(string filePath)
        {
            var validTypes = new string[] { "BEGIN RSA PRIVATE KEY", "BEGIN PRIVATE KEY", "BEGIN ENCRYPTED PRIVATE KEY", "BEGIN RSA PUBLIC KEY", "BEGIN PUBLIC KEY" };
            var rsa = RSA.Create();
            var imported = false;
            try
            {
                var rt = File.ReadAllText(filePath);
                string[] lines = rt.SplitIntoLines();
                if (lines.Length >= 3 && validTypes.Any(h => lines[0].Contains(h)))
                {
                    try
                    {
                        rsa.ImportFromPem(rt);
                        imported = true;
                        return rsa;
                    }
                    catch
                    { }
                }
            }
            finally
            {
                // The flag is set only after a successful import, so a returned object is never
                // disposed by this block.
                if (!imported)
                    rsa.Dispose();
            }
            return null;
        }

        /// <summary>
        /// Prints each certificate in the LocalMachine stores: Root, AuthRoot and My, or on Linux
        /// Root and CertificateAuthority. A store that fails to open ends the whole listing with
        /// one printed error.
        /// </summary>
        public static void GetStoragesData()
        {
            try
            {
                StoreName[] names = new StoreName[3] { StoreName.Root, StoreName.AuthRoot, StoreName.My };
                if (OperatingSystem.IsLinux())
                    names = new StoreName[2] { StoreName.Root, StoreName.CertificateAuthority };

                foreach (StoreName storeName in names)
                {
                    using (var store = new X509Store(storeName, StoreLocation.LocalMachine, OpenFlags.ReadOnly))
                    {
                        Console.WriteLine($"Certificates for StoreName: {store.Name} ({store.Certificates.Count})");
                        foreach (var cert in store.Certificates)
                        {
                            Console.WriteLine($"issuer {cert.IssuerName} subject {cert.Subject} format {cert.GetFormat()}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Get CertificatesStorages data error: " + ex.Message);
            }
        }

        /// <summary>
        /// On Linux, the names of two fixed stores; on Windows, one entry per subkey under
        /// HKLM\SOFTWARE\Microsoft\SystemCertificates; on any other OS an empty list. Stores are
        /// only constructed to read Name, not opened, and a missing registry key makes
        /// GetSubKeyNames throw a NullReferenceException.
        /// </summary>
        public static List<string> GetLocalMachineStoresNames()
        {
            var stores = new List<string>();
            if (OperatingSystem.IsLinux())
            {
                StoreName[] names = new StoreName[2] { StoreName.Root, StoreName.CertificateAuthority };
                foreach (StoreName storeName in names)
                {
                    var s = new X509Store(storeName, StoreLocation.LocalMachine);
                    if (s != null)
                        stores.Add(s.Name ?? "noname");
                }
            }
            else if (OperatingSystem.IsWindows())
            {
                using RegistryKey? hkeyMachine = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\SystemCertificates");
                foreach (var keyName in hkeyMachine.GetSubKeyNames())
                {
                    X509Store store = new X509Store(keyName, StoreLocation.LocalMachine);
                    stores.Add(store.Name ?? "noname");
                }
            }
            return stores;
        }

        /// <summary>
        /// Opens the named LocalMachine store read-only and copies subject, issuer, validity dates
        /// and friendly name of each certificate; any error is swallowed and whatever was collected
        /// is returned.
        /// </summary>
        public static List<CertificateInfo> GetCertificatesFromStore(string storeName)
        {
            var res = new List<CertificateInfo>();
            try
            {
                var store = new X509Store(storeName, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                foreach (var cert in store.Certificates)
                {
                    var itm = new CertificateInfo
                    {
                        Subject = cert.Subject,
                        Issuer = cert.Issuer,
                        NotAfter = cert.NotAfter,
                        FriendlyName = cert.FriendlyName,
                        NotBefore = cert.NotBefore,
                    };
                    res.Add(itm);
                }
            }
            catch { }

            return res;
        }

        /// <summary>
        /// Checks that both files exist, then loads the client and the CA certificate with
        /// GetFromCrtFile, returning the first failure as a message; only after that is the site
        /// contacted through Checkup.
        /// </summary>
        public static async Task<(bool success, string message)> CheckupCertificateFiles(string siteAddress, string fullCACertFilePath, string fullClientCertFilePath)
        {
            var rootName = Path.GetFileName(fullCACertFilePath);
            var clientName = Path.GetFileName(fullClientCertFilePath);
            if (!File.Exists(fullCACertFilePath))
            {
                return (false, $"Не удается найти файл сертификата ЦС " + rootName);
            }
            if (!File.Exists(fullClientCertFilePath))
            {
                return (false, $"Не удается найти файл сертификата " + clientName);
            }
            var node = GetFromCrtFile(fullClientCertFilePath);
            if (!node.result)
            {
                return (false, $"Не удалось прочитать сертификат из файла " + clientName + ": " + node.errorMessage);
            }
            var clientCert = node.cert;
            node = GetFromCrtFile(fullCACertFilePath);
            if (!node.result)
            {
                return (false, $"Не удалось прочитать сертификат из файла " + rootName + ": " + node.errorMessage);
            }
            var rootCaCert = node.cert;
            var res = await Checkup(siteAddress, rootCaCert, clientCert);
            return res;
        }

        private static (bool result, string errorMessage, X509Certificate2? cert) GetFromPem(string filePath)
        {
            X509Certificate2? cert = null;
            try
            {
                cert = X509Certificate2.CreateFromPemFile(filePath, null);
                return (true, string.Empty, cert);
            }
            catch (Exception ex)
            {
                return (false, ex.Message, null);
            }
        }

        /// <summary>
        /// Read errors and parse errors both end as (false, message, null) without an exception;
        /// the password stays at its empty default.
        /// </summary>
        public static (bool result, string errorMessage, X509Certificate2? cert) GetFromCrtFile(string filePath)
        {
            try
            {
                return GetFromCrt(File.ReadAllBytes(filePath));
            }
            catch (Exception ex)
            {
                return (false, ex.Message, null);
            }
        }

        public static (bool result, string errorMessage, X509Certificate2? cert) GetFromCrt(byte[] certificateBytes, string password = "")
        {
            X509Certificate2? cert = null;
            try
            {
                // Any constructor failure becomes (false, message, null); a returned certificate
                // is not disposed here and belongs to the caller.
                cert = new X509Certificate2(certificateBytes, password);
                return (true, string.Empty, cert);
            }
            catch (Exception ex)
            {
                return (false, ex.Message, null);
            }
        }

        public static (bool result, string errorMessage, X509Certificate2? cert) GetFromPfx(string filePath, string password)
        {
            try
            {
                // Exportable lets the loaded private key be exported again later.
                var cert = new X509Certificate2(filePath, password, X509KeyStorageFlags.Exportable);
                if (cert != null)
                {
                    return (true, string.Empty, cert);
                }
                else
                {
                    return (false, "Не удалось прочитать сертификат из файла", null);
                }
            }
            catch (Exception ex)
            {
                return (false, ex.Message, null);
            }
        }

        private static async Task<(bool success, string message)> Checkup(string siteAddress, X509Certificate2 caCert, X509Certificate2 clientCert)
        {
            try
            {
                var requestUri = $"https://{siteAddress}";

                HttpClient client = new HttpClient(new SocketsHttpHandler()
                {
                    SslOptions =
            {
                RemoteCertificateValidationCallback = (sender, certificate, _chain, sslPolicyErrors) =>
                {
                    // false means the chain uses the current user context; CustomRootTrust ignores
                    // system roots, so only caCert can anchor the chain.
                    var chain = new X509Chain(false);
                    chain.ChainPolicy.RevocationMode       = X509RevocationMode.NoCheck;
                    chain.ChainPolicy.TrustMode            = X509ChainTrustMode.CustomRootTrust;
                    chain.ChainPolicy.CustomTrustStore.Add(caCert);

                    // The presented certificate is wrapped as an X509Certificate2 so Build can
                    // take it.
                    var cert = new X509Certificate2(certificate);
                    return chain.Build(cert);
                },
                ClientCertificates = new X509CertificateCollection { clientCert }
            }
                });

                var response = await client.GetAsync(requestUri);
                if (response.IsSuccessStatusCode)
                {
                    return (true, $"Все отлично!");
                }
                return (false, $"Не подтверждено");
            }
            catch (Exception ex)
            {
                return (false, $"Ошибка при проверке файлов сертификата: {ex.Message}");
            }
        }

    }
}
