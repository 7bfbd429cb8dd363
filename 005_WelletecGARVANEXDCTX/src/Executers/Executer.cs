/*
 * Defines the abstract set of agent commands that a concrete executer must implement. Every method
 * receives a COMMANDRESPONSE and returns one, so an implementation fills in or replaces the
 * response for the command it ran, and commands with arguments get them as a raw JSON string.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Grpc.Core;
using System.Text.Json;

namespace Welletec.GARVANEX.DCTX.Executers
{
    /// <summary>
    /// Holds no state or shared logic; it only fixes the method signatures.
    /// </summary>
    public abstract class Executer
    {
        /// <summary>
        /// The four info queries take no arguments beyond the response object.
        /// </summary>
        public abstract COMMANDRESPONSE CommandGetSysinfo(COMMANDRESPONSE cr);
        public abstract COMMANDRESPONSE CommandGetNetinfo(COMMANDRESPONSE cr);
        public abstract COMMANDRESPONSE CommandGetVideoinfo(COMMANDRESPONSE cr);
        public abstract COMMANDRESPONSE CommandGetInstallationinfo(COMMANDRESPONSE cr);
        /// <summary>
        /// Parameter strings arrive unparsed, so deserializing and validating the JSON is left to
        /// each subclass.
        /// </summary>
        public abstract COMMANDRESPONSE CommandInstallProduct(COMMANDRESPONSE cr, string InstallProductParametersJson);
        public abstract COMMANDRESPONSE CommandUninstallProduct(COMMANDRESPONSE cr, string UninstallProductParametersJson);
        public abstract COMMANDRESPONSE CommandReinstallProduct(COMMANDRESPONSE cr, string ReinstallProductparametersJson);
        public abstract COMMANDRESPONSE CommandReconfigureProduct(COMMANDRESPONSE cr, string ReconfigureProductParametersJson);
        public abstract COMMANDRESPONSE CommandInstallPatch(COMMANDRESPONSE cr, string InstallPatchParametersJson);
        public abstract COMMANDRESPONSE CommandRunScript(COMMANDRESPONSE cr, string RunScriptParametersJson);
        public abstract COMMANDRESPONSE CommandRunExe(COMMANDRESPONSE cr, string RunExeParametersJson);
        public abstract COMMANDRESPONSE CommandCopyFiles(COMMANDRESPONSE cr, string CopyFilesParametersJson);
        public abstract COMMANDRESPONSE CommandSetMonitorAddress(COMMANDRESPONSE cr,string SetMonitorAddressParametersJson);
        public abstract COMMANDRESPONSE CommandSetConfig(COMMANDRESPONSE cr,string SetConfigParametersJson);
        public abstract COMMANDRESPONSE CommandRemoveConfig(COMMANDRESPONSE cr, string RemoveConfigParametersJson);

    }
}
