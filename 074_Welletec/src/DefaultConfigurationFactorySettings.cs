/*
 * Supplies default INI paths: license.ini under a welletec folder in common application data for
 * the local file, and for the COD file the directory named by WELLETEC_COD_PATH or else a welletec
 * folder in the user profile.
 */
using System;
using System.IO;

namespace Welletec
{
    internal class DefaultConfigurationFactorySettings : ConfigurationFactorySettings
    {
        public DefaultConfigurationFactorySettings()
        {
            FileName = "license.ini";
            // For example the local file becomes CommonApplicationData\welletec\license.ini.
            LocalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "welletec", FileName);

            CODPath = GetCodPath();
            if (string.IsNullOrEmpty(CODPath))
            {
                CODPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "welletec", FileName);
            }
            else
            {
                // A set variable names a directory, so the file name is appended.
                CODPath = Path.Combine(CODPath, FileName);
            }
            
        }

        public override string LocalPath { get; protected set; }
        public override string CODPath { get; protected set; }
        public override string FileName { get ; protected set; }


        private string GetCodPath()
        {
            // The machine-level variable takes precedence; the process environment is checked only
            // when it is unset or empty.
            var result = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH", EnvironmentVariableTarget.Machine);
            if (string.IsNullOrEmpty(result))
            {
                result = Environment.GetEnvironmentVariable("WELLETEC_COD_PATH");
            }
            return result;
        }
    }
}
