/*
 * Creates a scripts project in a given folder and returns a string. It also exposes variables and
 * the main class name.
 */
using System.Collections.Generic;
using Welletec.Reports.ComInterop;

namespace Welletec.Reports.Scripting
{
    public interface IScriptsProjectFactory
    {
        IEnumerable<Variable> Variables { get; }

        string MainClassName { get; }

        string CreateProject(string projectFolderPath);
    }
}
