using System.IO;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Storage.Mapping.Xml;
using Welletec.Polynom.Common;

namespace Welletec.Polynom.Tools.Extensions
{
    public static class ConfigurationExtensions
    {
        #region Static

        /// <summary>
        /// Produces the same XML as the stream overload, held in memory.
        /// </summary>
        public static byte[] ToByte(this IConfiguration configuration)
        {
            using MemoryStream stream = new MemoryStream();
            configuration.Write(stream);

            return stream.ToArray();
        }

        /// <summary>
        /// Записывает данную конфигурацию в файл конфигурации, располагающийся по стандартному пути с стандартным именем.
        /// </summary>
        /// <param name="configuration"></param>
        public static void Write(this IConfiguration configuration)
        {
            configuration.Write(Environment.StorageConfigurationFileName);
        }

        /// <summary>
        /// Записывает данную конфигурацию в файл конфигурации с указанным именем.
        /// Если директория, указанная в имени, не существует, создаст её.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="fileName">Имя файла для записи.</param>
        public static void Write(this IConfiguration configuration, string fileName)
        {
            // A bare name such as "storage.xml" has an empty directory part and is rejected, so
            // fileName must include a directory.
            string outputFileDir = Path.GetDirectoryName(fileName);

            if (string.IsNullOrEmpty(outputFileDir))
            {
                // The exception names the default-path setting rather than the fileName parameter.
                throw new System.ArgumentNullException("StorageConfigurationFileName");
            }

            // CreateDirectory creates every missing level of the path.
            if (!Directory.Exists(outputFileDir))
            {
                Directory.CreateDirectory(outputFileDir);
            }

            ConfigurationXmlRepository.Write(ConfigurationXmlConverter.ToXml(configuration), fileName);
        }

        /// <summary>
        /// Записывает данную конфигурацию в указанный поток.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="stream"></param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void Write(this IConfiguration configuration, Stream stream)
        {
            // Only stream is checked. A null configuration is passed on to the XML converter.
            if (stream == null)
            {
                throw new System.ArgumentNullException(nameof(stream));
            }

            ConfigurationXmlRepository.Write(ConfigurationXmlConverter.ToXml(configuration), stream);
        } 
        #endregion
    }
}
