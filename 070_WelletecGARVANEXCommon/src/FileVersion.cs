/*
 * Groups a package file with its version, a clear name and a stable flag.
 */
using System.IO;

namespace Welletec.GARVANEX.Common
{
    public class FileVersion
    {
        public string clearName = "";
        public FileInfo file;
        public VersionInfo version;
        public bool stable;
        
    }
}
