/*
 * Loads a password-protected certificate file into an X509Certificate2 and exports it as PEM text,
 * for both the certificate and its RSA private key, optionally writing each next to the source
 * file. The constructors only check that the file exists and keep the password, and nothing is
 * read from disk until LoadCertificate runs. LoadCertificate must be called before any Generate
 * method, since they all read Certificate. The save methods derive a file name from the source
 * file's base name plus a fixed suffix and hand the bytes to SaveNewCertificate.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Welletec.GARVANEX.Common
{
    public class CertificateLogic
    {
        /// <summary>
        /// Set once by a constructor; the password is held only as a SecureString and passed to the
        /// X509Certificate2 constructor at load time.
        /// </summary>
        readonly FileInfo CertificateFile;
        readonly System.Security.SecureString CertificatePassword;

        public X509Certificate2 Certificate { get; private set; }

        public CertificateLogic(FileInfo certificationFile, string password)
        {
            // Fails at construction with the full path as the message; the existence check is not
            // repeated when the certificate is later loaded.
            if (!certificationFile.Exists) throw new FileNotFoundException(certificationFile.FullName);
            CertificateFile = certificationFile;
            CertificatePassword = ConvertPassword(password);
        }
        public CertificateLogic(string certificationFullFileName, string password)
        {
            var certificationFile = new FileInfo(certificationFullFileName);
            if (certificationFile == null || !certificationFile.Exists) throw new FileNotFoundException(certificationFullFileName);
            CertificateFile = certificationFile;
            CertificatePassword = ConvertPassword(password);
        }
        /// <summary>
        /// Copies the plain password into a SecureString one character at a time; an empty password
        /// gives an empty SecureString.
        /// </summary>
        static System.Security.SecureString ConvertPassword(string password)
        {
            System.Security.SecureString secureString = new System.Security.SecureString();
            foreach (char c in password){
                secureString.AppendChar(c);
            }
            return secureString;
        }
        public void LoadCertificate()
        {
            // The default flags keep the key in the machine key store, persist it there and mark
            // it exportable, which the PKCS#8 export in GeneratePrivateKeyPem relies on.
            LoadCertificate(X509KeyStorageFlags.MachineKeySet
                | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        }
        public void LoadCertificate(X509KeyStorageFlags keyStorageFlags)
        {
            // The file is read here, so a wrong password or a file removed since construction
            // surfaces as an exception at this call; a repeated call replaces the previous
            // Certificate.
            Certificate = new (CertificateFile.FullName,
                CertificatePassword,
                keyStorageFlags);
        }
        /// <summary>
        /// Возвращает обычный pem файл сертификата для расшифровки
        /// </summary>
        /// <returns></returns>
        public byte[] GenerateCertificatePem()
        {
            byte[] certBytes = Certificate.RawData;
            // PemEncoding.Write returns the Base64 text with BEGIN and END CERTIFICATE lines as
            // chars; narrowing each char to a byte loses nothing because PEM text is ASCII.
            return System.Security.Cryptography.PemEncoding.Write("CERTIFICATE", certBytes).Select(c => (byte)c).ToArray();
        }
        /// <summary>
        /// Возвращает приватный ключ для pem сертификата для расшифровки
        /// </summary>
        /// <returns></returns>
        public byte[] GeneratePrivateKeyPem()
        {
            // Requires the certificate to carry an RSA private key, since GetRSAPrivateKey returns
            // null otherwise; the key is exported as unencrypted PKCS#8.
            byte[] privateKeyBytes = Certificate.GetRSAPrivateKey().ExportPkcs8PrivateKey();
            return System.Security.Cryptography.PemEncoding.Write("PRIVATE KEY", privateKeyBytes).Select(c => (byte)c).ToArray();
        }
        /// <summary>
        /// Создает и сохраняет обычный сертификат pem для расшифровки
        /// </summary>
        /// <returns>сохраненный файл</returns>
        public FileInfo GenerateSaveCertificatePem()
        {
            var bytes = GenerateCertificatePem();
            var sname = Path.GetFileNameWithoutExtension(CertificateFile.FullName);
            // Example: a source file C:\certs\site.pfx gives C:\certs\site Certificate.pem, using
            // a hard-coded backslash separator.
            var newFile = new FileInfo(CertificateFile.DirectoryName + "\\" + sname + " Certificate.pem");
            return SaveNewCertificate(newFile, bytes);
        }
        /// <summary>
        /// Создает и сохраняет приватный ключ для pem сертификата
        /// </summary>
        /// <returns>сохраненный файл</returns>
        public FileInfo GenereateSavePrivateKeyPem()
        {
            var bytes = GeneratePrivateKeyPem();
            var sname = Path.GetFileNameWithoutExtension(CertificateFile.FullName);
            // Same naming scheme as the certificate PEM, so site.pfx gives site PrivateKey.pem in
            // the same folder.
            var newFile = new FileInfo(CertificateFile.DirectoryName + "\\" + sname + " PrivateKey.pem");
            return SaveNewCertificate(newFile, bytes);
        }
        /// <summary>
        /// Creates the file, or overwrites an existing file of that name, and returns the FileInfo
        /// it was given.
        /// </summary>
        public FileInfo SaveNewCertificate(FileInfo newFile, byte[] data)
        {
            File.WriteAllBytes(newFile.FullName, data);
            return newFile;
        }
    }
}
