/*
 * Reads ConfigurationXml from a memory stream or a file, and writes it to a file path or a stream,
 * all through XmlObjectRepository.
 */
using System;
using System.IO;

using Welletec.Polynom.Common.Helpers;

using Welletec.Polynom.Tools.Resources;

namespace Welletec.Polynom.Tools.Config.Storage.Mapping.Xml
{
    static class ConfigurationXmlRepository
    {
        public static ConfigurationXml Read(MemoryStream memoryStream)
        {
            return new XmlObjectRepository<ConfigurationXml>().Read(memoryStream);
        }

        public static ConfigurationXml Read(string fileName)
        {
            // Before any read is tried, a null or empty name throws ArgumentNullException. A name
            // for a file that does not exist throws a general Exception carrying the formatted
            // not-found message.
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException(nameof(fileName));

            if (!File.Exists(fileName))
                throw new Exception(string.Format(ErrorStrings.ConfigurationFileNotFound, fileName));

            return new XmlObjectRepository<ConfigurationXml>().Read(fileName);

        }

        public static void Write(ConfigurationXml configuration, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException(nameof(fileName));

            new XmlObjectRepository<ConfigurationXml>().Write(configuration, fileName);
        }

        /// <summary>
        /// The stream gets no argument check here and is passed on as given.
        /// </summary>
        public static void Write(ConfigurationXml configuration, Stream fileName)
        {
            new XmlObjectRepository<ConfigurationXml>().Write(configuration, fileName);

        }
    }
}
