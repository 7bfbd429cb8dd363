/*
 * Saves a service connection as XML, to the default client connection file or to a given path,
 * creating the target folder when it is missing.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Service.Mapping.Xml;
using System;
using System.IO;

namespace Welletec.Polynom.Tools.Extensions
{
    public static class ServiceConnectionExtensions
    {
        public static void Write(this IServiceConnection configuration)
        {
            configuration.Write(Welletec.Polynom.Common.Environment.ClientConnectionFileName);
        }

        public static void Write(this IServiceConnection configuration, string fileName)
        {
            var directory = Path.GetDirectoryName(fileName);
            // A path without a directory part throws ArgumentNullException naming fileName before
            // anything is written.
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            ServiceConnectionXmlRepository.Write(configuration.ToXml(), fileName);
        }
    }
}
