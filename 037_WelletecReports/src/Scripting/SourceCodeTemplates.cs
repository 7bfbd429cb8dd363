/*
 * Holds the four source templates that ScriptsProjectFactory.CreateProject fills in by replacing
 * placeholders such as {Usings} and {Namespace}.
 */
using System.Reflection;

using Welletec.Extensions;

namespace Welletec.Reports.Scripting
{
    /// <summary>
    /// Представляет строки исходного кода для компиляции.
    /// </summary>
    internal static class SourceCodeTemplates
    {
        #region Readonly fields
        internal static readonly string Project;
        internal static readonly string ProjectAssemblyInfo;
        internal static readonly string Class;
        internal static readonly string Extensions;
        #endregion

        #region Constructor
        /// <summary>
        /// Инициализация строк кода для компиляции.
        /// </summary>
        static SourceCodeTemplates()
        {
            // The static constructor reads each template once as a text resource of this assembly
            // through GetTextResource, before any field is first used.
            var assembly = Assembly.GetExecutingAssembly();

            Project = assembly.GetTextResource(@"Scripting\Templates\ProjectSource.csproj");
            ProjectAssemblyInfo = assembly.GetTextResource(@"Scripting\Templates\AssemblyInfoSource.cs");
            Class = assembly.GetTextResource(@"Scripting\Templates\ClassSource.cs");
            Extensions = assembly.GetTextResource(@"Scripting\Templates\ExtensionsSource.cs");
        }
        #endregion
    }
}
