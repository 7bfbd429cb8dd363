/*
 * XML model of the older configuration layout: a "configuration" root with a "service" element
 * holding the storage list. Read opens a file or a stream, deserializes it, and fills in missing
 * user accounts so the converter can use them without null checks.
 */
using Welletec.Polynom.Common.Resources;
using Welletec.Polynom.Tools.User;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Welletec.Polynom.Tools.Config.Storage.Migration.V2
{
    [XmlRoot("configuration")]
    public class ConfigurationV2
    {
        public ConfigurationV2()
        {
            // XmlSerializer calls this constructor and leaves Service alone when the "service"
            // element is absent, so the empty service created here survives in that case.
            Service = new ServiceConfigurationV2();
        }

        [XmlElement("service")]
        public ServiceConfigurationV2? Service { get; set; }

        /// <summary>
        /// Загрузить данные конфигурации из указанного файла
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        public static ConfigurationV2 Read(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                // An empty name is rejected the same way as null.
                throw new ArgumentNullException(nameof(fileName));
            }

            if (!File.Exists(fileName))
            {
                throw new Exception(string.Format(ErrorStrings.ConfigurationFileNotFound, fileName));
            }

            // The file is opened read-only and shared for reading, so other readers may hold it
            // open at the same time.
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Read(stream);
            }
        }

        /// <summary>
        /// Загрузить данные конфигурации из указанного потока
        /// </summary>
        /// <param name="stream">Поток</param>
        public static ConfigurationV2 Read(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            XmlSerializer serializer = new XmlSerializer(typeof(ConfigurationV2));
            var x = (ConfigurationV2)serializer.Deserialize(stream);
            foreach (var storageConfigurationV3 in x.Service.Storages)
            {
                // A storage without a user account element gets an empty UserAccount, which
                // ConfigurationConverter relies on when it reads UserName.
                storageConfigurationV3.UserAccount ??= new UserAccount();
            }

            return x;
        }
    }
}
