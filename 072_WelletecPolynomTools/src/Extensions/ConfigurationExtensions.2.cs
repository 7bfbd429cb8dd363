/*
 * Writes a storage configuration as XML to the default storage file, a named file or a stream, or
 * returns it as bytes. ToByte produces the bytes that ConfigurationFactory.Get(byte[]) parses
 * back.
 */
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Storage.Mapping.Xml;
using System;
using System.IO;

namespace Welletec.Polynom.Tools.Extensions
{
    public static class ConfigurationExtensions
    {
        public static byte[] ToByte(this IConfiguration configuration)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                configuration.Write(memoryStream);
                // ToArray copies the written bytes, so the result stays valid after the stream is
                // disposed.
                return memoryStream.ToArray();
            }
        }

        public static void Write(this IConfiguration configuration)
        {
            configuration.Write(global::Welletec.Polynom.Common.Environment.StorageConfigurationFileName);
        }

        public static void Write(this IConfiguration configuration, string fileName)
        {
            var directory = Path.GetDirectoryName(fileName);
            // A bare file name such as "storage.xml" has an empty directory part and is rejected.
            // The exception names StorageConfigurationFileName, not fileName.
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentNullException(nameof(global::Welletec.Polynom.Common.Environment.StorageConfigurationFileName));
            }

            if (!Directory.Exists(directory))
            {
                // Missing parent folders are created, so the first write to a new location
                // succeeds.
                Directory.CreateDirectory(directory);
            }

            ConfigurationXmlRepository.Write(configuration.ToXml(), fileName);
        }

        public static void Write(this IConfiguration configuration, Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            ConfigurationXmlRepository.Write(configuration.ToXml(), stream);
        }
    }
}
