/*
 * Gathers script functions from a report template, its pages and its output models, together with
 * using directives, assembly references and variables, and writes them out as a compilable C#
 * project. CreateProject writes Extensions.cs; then AllScripts.cs, which holds every collected
 * script as a public static method named "S" plus its id in "N" format; then Globals.cs, which
 * holds named wrappers only for the functions given to AddGlobalFunctions; then AssemblyInfo.cs
 * and the project file. The Add methods only append to the lists, and CreateProject reads those
 * lists when it is called, so every script must be added before the project is created. References
 * written as "name#path" have their files copied next to the project.
 */
using System.Reflection;
using System.Text;

using Welletec.Extensions;

using Document = Welletec.Reports.Document;

namespace Welletec.Reports.Scripting
{
    /// <summary>
    /// Представляет фабрику проекта.
    /// </summary>
    public class ScriptsProjectFactory : IScriptsProjectFactory
    {
        #region Constants
        /// <summary>
        /// The class that holds the named wrappers for global functions.
        /// </summary>
        private const string GLOBAL_SCRIPTS_CLASS_NAME = "Globals";
        /// <summary>
        /// The class that holds every script body; it is also exposed as MainClassName, which
        /// ScriptEngineFactory uses to find the loaded type.
        /// </summary>
        private const string SCRIPTS_CLASS_NAME = "AllScripts";
        /// <summary>
        /// It is formatted with a new GUID on each CreateProject call, and the result serves as
        /// both the namespace and the assembly name.
        /// </summary>
        private const string SCRIPTS_NAMESPACE_TEMPLATE = "Welletec.ReportsScripts_{0}";
        /// <summary>
        /// The project file name written into the folder; its full path is what CreateProject
        /// returns.
        /// </summary>
        private const string SCRIPTS_PROJECT_NAME = "ScriptsAssembly.csproj";
        #endregion

        #region Constructor
        /// <summary>
        /// Инициализирует фабрику проекта.
        /// </summary>
        public ScriptsProjectFactory()
        {
            // These lists feed CreateProject. Usings and References are filled below, while the
            // script lists and variables start empty.
            this.Usings = new List<string>();
            this.References = new List<string>();
            this.GlobalScripts = new List<ScriptFunction>();
            this.Scripts = new List<ScriptFunction>();
            this.Variables = new VariableCollection();

            // Each entry becomes a "using X;" line at the top of every generated source file.
            this.Usings.Add("System");
            this.Usings.Add("System.Collections.Generic");
            this.Usings.Add("System.Globalization");
            this.Usings.Add("System.Linq");
            this.Usings.Add("System.Text");
            this.Usings.Add("System.Text.RegularExpressions");
            this.Usings.Add("System.Xml");
            this.Usings.Add("System.Xml.Linq");
            this.Usings.Add("System.Xml.XPath");
            this.Usings.Add("Welletec.Reports");

            // Entries without "#" become plain Reference elements, and the build resolves them by
            // name.
            this.References.Add("netstandard");
            this.References.Add("System");
            this.References.Add("System.Core");
            this.References.Add("System.Data");
            this.References.Add("Microsoft.CSharp");
            this.References.Add("System.Xml");
            this.References.Add("System.Xml.Linq");

            string directoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The "name#path" form is split on "#" in CreateProject: the part before is the
            // reference name, and the part after is the file that is copied into the project
            // folder.
            this.References.Add(Path.Combine($"Welletec.Reports#{directoryPath}", "Welletec.Reports.dll"));

            if (!this.Variables.Contains("ReportBuilder"))
            {
                // The generated classes get a public static ReportBuilder field; its value stays
                // null until a caller sets Value before ScriptEngineFactory.Create copies it into
                // the loaded class.
                var reportBuilderVariable = this.Variables.Add("ReportBuilder");
                reportBuilderVariable.Type = "ReportBuilder";
                reportBuilderVariable.Value = null;
            }

            // Any entry whose path contains "Common.dll" is removed, so the Welletec.Common.dll
            // reference added below is the only one.
            string commonAssemblyPath = this.References.FirstOrDefault(item => item.Contains("Common.dll"));
            if (!string.IsNullOrEmpty(commonAssemblyPath))
                this.References.Remove(commonAssemblyPath);

            // Each of these files must be found by AssemblyResolver, or the constructor throws
            // FileNotFoundException with that file name.
            string[] referenceFiles = {
                "Welletec.Measurements.dll",
                "Welletec.Common.dll",
                "Welletec.ComplexValues.dll",
                "Welletec.Reports.Environment.dll",
                "Welletec.Reports.Builder.dll",
            };
            foreach (var fileName in referenceFiles)
            {
                var referencePath = AssemblyResolver.GetAssemblyPath(fileName);
                if (string.IsNullOrEmpty(referencePath))
                    throw new FileNotFoundException(fileName);

                // The file name without ".dll" is used as the reference name, for example
                // "Welletec.Common#<resolved path>".
                this.References.Add($"{Path.GetFileNameWithoutExtension(fileName)}#{referencePath}");
            }

            // These namespaces are added after the reference assemblies that provide them have
            // been resolved above.
            this.Usings.Add("Welletec.Reports.Environment");
            this.Usings.Add("Welletec.Measurements");
            this.Usings.Add("Welletec.Reports.Builder");
            this.Usings.Add("Welletec.Extensions");
            this.Usings.Add("Welletec.Collections");
            this.Usings.Add("Welletec.ComplexValues");
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Возвращает коллекцию глобальных скриптов.
        /// </summary>
        public List<ScriptFunction> GlobalScripts { get; }

        /// <summary>
        /// Возвращает коллекцию ссылок.
        /// </summary>
        public List<string> References { get; }

        /// <summary>
        /// Возвращает коллекцию скриптов.
        /// </summary>
        public List<ScriptFunction> Scripts { get; }

        /// <summary>
        /// Возвращает коллекцию сборок, которые используются в проекте.
        /// </summary>
        public List<string> Usings { get; }

        /// <summary>
        /// Возвращает коллекцию переменных, используемых в проекте.
        /// </summary>
        public VariableCollection Variables { get; }
        #endregion

        #region Public methods
        /// <summary>
        /// Добавляет глобальные функции.
        /// </summary>
        /// <param name="functions">Коллекция глобальных функций.</param>
        public void AddGlobalFunctions(IEnumerable<ScriptFunction> functions)
        {
            // Each function goes into both lists: its body is compiled once in AllScripts, and
            // Globals gets a named wrapper for it.
            foreach (var function in functions)
            {
                Scripts.Add(function);

                // Добавляются только глобальные функции, чтобы была возможность вызвать этот скрипт в других скриптах
                // Все остальные скрипты вызываются из другого экземпляра окружения скрипта
                GlobalScripts.Add(function);
            }
        }

        /// <summary>
        /// Добавляет скрипты из моделей выходной информации.
        /// </summary>
        /// <param name="models">Модели выходной информации.</param>
        public void AddOutputModelsFunctions(IEnumerable<OutputModel> models)
        {
            // A null model list is ignored. A model with no sections still adds its ten event
            // scripts.
            if (models == null) return;

            foreach (var outputModel in models)
            {
                this.Scripts.Add(outputModel.BeforeFillDataLayerScript);
                this.Scripts.Add(outputModel.AfterFillDataLayerScript);

                this.Scripts.Add(outputModel.BeforeObjectProcessingScript);
                this.Scripts.Add(outputModel.AfterObjectProcessingScript);

                this.Scripts.Add(outputModel.BeforeOutputObjectScript);
                this.Scripts.Add(outputModel.AfterOutputObjectScript);

                this.Scripts.Add(outputModel.BeforeFillReportTableScript);
                this.Scripts.Add(outputModel.AfterFillReportTableScript);
                this.Scripts.Add(outputModel.BeforeFillReportTableRowScript);
                this.Scripts.Add(outputModel.AfterFillReportTableRowScript);

                // For each row, the row's multiplier script is added, followed by one fill script
                // per cell. A 2×3 main table, for example, adds 2×(1+3)=8 scripts, and the
                // after-children table is handled the same way.
                foreach (var group in outputModel.Sections)
                {
                    for (int i = 0; i < group.MainTable.Rows.Count; i++)
                    {
                        var row = group.MainTable.Rows[i];
                        this.Scripts.Add(row.MultiplierSettings.Script);

                        for (int j = 0; j < group.MainTable.Columns.Count; j++)
                            this.Scripts.Add(group.MainTable[i, j].FillScript);
                    }

                    for (int i = 0; i < group.AfterChildrenTable.Rows.Count; i++)
                    {
                        var row = group.AfterChildrenTable.Rows[i];
                        this.Scripts.Add(row.MultiplierSettings.Script);

                        for (int j = 0; j < group.AfterChildrenTable.Columns.Count; j++)
                            this.Scripts.Add(group.AfterChildrenTable[i, j].FillScript);
                    }
                }
            }
        }

        /// <summary>
        /// Добавляет скрипты из шаблона документа.
        /// </summary>
        /// <param name="template">Шаблон из которых будут загружены скрипты.</param>
        public void AddTemplateFunctions(Document template)
        {
            // A null template throws, while a template without TemplateData adds nothing, not even
            // its pages.
            if (template == null)
                throw new ArgumentNullException(nameof(template));

            if (template.TemplateData != null)
            {
                this.Scripts.Add(template.TemplateData.BeforeBuildScript);
                this.Scripts.Add(template.TemplateData.AfterBuildScript);
                this.Scripts.Add(template.TemplateData.RebuildProcessableTreeScript);

                this.AddPagesFunctions(template.Pages);
                this.AddOutputModelsFunctions(template.TemplateData.OutputModels);
            }
        }

        /// <summary>
        /// Добавляет функции из страниц.
        /// </summary>
        /// <param name="pages">Коллекция страниц с содержащимися в них функциями.</param>
        public void AddPagesFunctions(IEnumerable<Page> pages)
        {
            // A null page sequence is ignored, the same as a null model list in
            // AddOutputModelsFunctions.
            if (pages == null)
                return;

            foreach (var page in pages)
            {
                this.Scripts.Add(page.TemplateData.BeforeFillScript);
                this.Scripts.Add(page.TemplateData.AfterFillScript);

                foreach (var element in page.Elements)
                {
                    // Only rectangles and tables contribute scripts; other element types are
                    // skipped.
                    switch (element)
                    {
                        case Rectangle rectangle:
                            this.Scripts.Add(rectangle.TemplateData.FillScriptFunction);
                            break;

                        case Table table:
                            for (int row = 0; row < table.Rows.Count; row++)
                            {
                                for (int col = 0; col < table.Columns.Count; col++)
                                {
                                    var cell = table[row, col];

                                    // Cells without TemplateData add nothing, so the number of
                                    // scripts can be smaller than rows × columns.
                                    if (cell.TemplateData != null)
                                        this.Scripts.Add(cell.TemplateData.FillScriptFunction);
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Создаёт проект с скриптами.
        /// </summary>
        /// <param name="projectFolderPath">Путь до папки проекта.</param>
        /// <returns>Путь до файла созданного проекта.</returns>
        public string CreateProject(string projectFolderPath)
        {
            if (string.IsNullOrEmpty(projectFolderPath))
                throw new ArgumentNullException(nameof(projectFolderPath));

            // Each call makes a new name, so two projects built in one process get different
            // namespaces and assembly names.
            string assemblyName = string.Format(SCRIPTS_NAMESPACE_TEMPLATE, Guid.NewGuid().ToString("N"));

            // One usings block is built here and inserted into all three generated source files.
            var usingsBlock = new StringBuilder();
            foreach (var source in this.Usings)
                usingsBlock.AppendLine($"using {source};");

            #region Extensions file
            var projectItems = new List<string>();
            projectItems.Add($"<Compile Include=\"Extensions.cs\" />");

            // Placeholders in the template text are replaced by plain string substitution; a
            // placeholder that is missing from the template is simply left out.
            string extensionsSource = SourceCodeTemplates.Extensions;
            extensionsSource = extensionsSource.Replace("{Usings}", usingsBlock.ToString());
            extensionsSource = extensionsSource.Replace("{Namespace}", assemblyName);
            File.WriteAllText(Path.Combine(projectFolderPath, "Extensions.cs"), extensionsSource);
            #endregion

            #region All scripts file
            projectItems.Add($"<Compile Include=\"AllScripts.cs\" />");

            var allScriptSource = new StringBuilder();
            foreach (var script in this.Scripts)
            {
                // With useIdAsFunctionName set, the method is named "S" followed by the id's 32
                // hex digits, which is the form ConvertLogEntry parses back from error positions.
                allScriptSource.AppendLine($"public static {FormatSignature(script, true)}");
                allScriptSource.AppendLine("{");
                if (script.IsEmpty)
                {
                    // An empty script with a non-void return type still compiles because it gets
                    // "return default(T);"; void or unset types get an empty body.
                    if (!string.IsNullOrEmpty(script.ReturnType) && script.ReturnType != "void")
                        allScriptSource.AppendLine(string.Intern($"\treturn default({script.ReturnType});"));
                }
                else
                {
                    // The body is copied verbatim, so a compile error in it is reported against
                    // this generated file and mapped back by ScriptEngineFactory.
                    allScriptSource.AppendLine(script.Body);
                }
                allScriptSource.AppendLine("}");
                allScriptSource.AppendLine();
            }

            // Each variable becomes "public static <Type> <Name>;", and Create later sets these
            // fields through reflection.
            var globalVariablesSource = new StringBuilder();
            if (this.Variables != null)
            {
                foreach (var variable in this.Variables)
                    globalVariablesSource.AppendLine($"public static {variable.Type} {variable.Name};");
            }

            string allScriptsClass = SourceCodeTemplates.Class;
            allScriptsClass = allScriptsClass.Replace("{Usings}", usingsBlock.ToString());
            allScriptsClass = allScriptsClass.Replace("{Namespace}", assemblyName);
            allScriptsClass = allScriptsClass.Replace("{ClassName}", SCRIPTS_CLASS_NAME);
            allScriptsClass = allScriptsClass.Replace("{ClassVariables}", globalVariablesSource.ToString());
            // The placeholder names must match the template text exactly, because Replace leaves
            // any name that does not match untouched.
            allScriptsClass = allScriptsClass.Replace("{ClassMemebers}", allScriptSource.ToString());

            File.WriteAllText(Path.Combine(projectFolderPath, "AllScripts.cs"), allScriptsClass);
            #endregion

            #region Global functions file
            projectItems.Add($"<Compile Include=\"Globals.cs\" />");

            var globalFunctionsSource = new StringBuilder();
            foreach (var script in this.GlobalScripts)
            {
                // Global wrappers keep the script's own name, so other scripts can call it as
                // Globals.<Name>(...).
                globalFunctionsSource.AppendLine($"public static {FormatSignature(script, false)}");
                globalFunctionsSource.AppendLine("{");
                if (script.IsEmpty)
                {
                    if (!string.IsNullOrEmpty(script.ReturnType) && script.ReturnType != "void")
                        globalFunctionsSource.AppendLine(string.Intern($"\treturn default({script.ReturnType});"));
                }
                else
                {
                    var arguments = script.GetArgumentsNames();
                    string returnBlock = string.IsNullOrEmpty(script.ReturnType) || script.ReturnType == "void" ? string.Empty : "return ";
                    // The wrapper forwards its arguments by name to the matching AllScripts method
                    // and returns its result only when the type is non-void, for example "return
                    // AllScripts.S<hex>(a, b);".
                    globalFunctionsSource.AppendLine($"{returnBlock}{SCRIPTS_CLASS_NAME}.S{script.Id:N}({string.Join(", ", arguments)});");
                }
                globalFunctionsSource.AppendLine("}");
                globalFunctionsSource.AppendLine();
            }

            string globalFunctionsClass = SourceCodeTemplates.Class;
            globalFunctionsClass = globalFunctionsClass.Replace("{Usings}", usingsBlock.ToString());
            globalFunctionsClass = globalFunctionsClass.Replace("{Namespace}", assemblyName);
            globalFunctionsClass = globalFunctionsClass.Replace("{ClassName}", GLOBAL_SCRIPTS_CLASS_NAME);
            // Globals is given the same variable fields as AllScripts, but its method bodies run
            // in AllScripts, whose fields are the ones Create sets.
            globalFunctionsClass = globalFunctionsClass.Replace("{ClassVariables}", globalVariablesSource.ToString());
            globalFunctionsClass = globalFunctionsClass.Replace("{ClassMemebers}", globalFunctionsSource.ToString());

            File.WriteAllText(Path.Combine(projectFolderPath, "Globals.cs"), globalFunctionsClass);
            #endregion

            #region References
            var referencesSource = new StringBuilder();
            foreach (var reference in this.References)
            {
                // Only "name#path" entries are copied into the project folder; the HintPath holds
                // just the file name, so the reference resolves relative to the project.
                if (reference?.Contains("#") == true)
                {
                    var pair = reference.Split('#');
                    string name = Path.GetFileName(pair[1]);
                    File.Copy(pair[1], Path.Combine(projectFolderPath, name));
                    referencesSource.AppendLine($"<Reference Include=\"{pair[0]}\">");
                    referencesSource.AppendLine($"  <SpecificVersion>False</SpecificVersion>");
                    referencesSource.AppendLine($"  <HintPath>{Path.GetFileName(pair[1])}</HintPath>");
                    referencesSource.AppendLine($"</Reference>");
                }
                else
                {
                    referencesSource.AppendLine($"<Reference Include=\"{reference}\" />");
                }
            }
            #endregion

            #region Main project file
            // AssemblyInfo.cs is written to disk, but it is not in projectItems, so only the
            // project template decides whether it is compiled.
            File.WriteAllText(Path.Combine(projectFolderPath, "AssemblyInfo.cs"), SourceCodeTemplates.ProjectAssemblyInfo);

            string mainProject = SourceCodeTemplates.Project;
            mainProject = mainProject.Replace("{ProjectId}", Guid.NewGuid().ToString());
            mainProject = mainProject.Replace("{AssemblyName}", assemblyName);
            mainProject = mainProject.Replace("{References}", referencesSource.ToString());
            // The project items list the three source files written above, one per line.
            mainProject = mainProject.Replace("{ProjectItems}", string.Join(Environment.NewLine, projectItems));

            // The target framework is fixed, whatever framework the host runs on.
            string targetFramework = "net8.0";

            mainProject = mainProject.Replace("{TargetFramework}", targetFramework);

            string projectPath = Path.Combine(projectFolderPath, SCRIPTS_PROJECT_NAME);
            File.WriteAllText(projectPath, mainProject);
            #endregion

            // This path is what Compile passes to BuildProject.
            return projectPath;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// For a script named "Sum" with no arguments and no return type, passing false gives "void
        /// Sum()"; passing true gives "void S&lt;hex&gt;()" instead.
        /// </summary>
        private string FormatSignature(ScriptFunction script, bool useIdAsFunctionName)
        {
            string signature = useIdAsFunctionName ? $"S{script.Id:N}" : script.Name;
            string type = !string.IsNullOrEmpty(script.ReturnType) ? script.ReturnType : "void";
            return script.Arguments.Any() ? string.Intern($"{type} {signature}({script.Arguments})") : string.Intern($"{type} {signature}()");
        }
        #endregion

        #region IScriptsProjectFactory
        /// <summary>
        /// ScriptEngineFactory.Create combines this with the assembly name to find the type whose
        /// static fields it sets.
        /// </summary>
        string IScriptsProjectFactory.MainClassName => SCRIPTS_CLASS_NAME;

        /// <summary>
        /// This exposes the same collection, so variables added or changed later are still seen
        /// when Create runs.
        /// </summary>
        IEnumerable<Variable> IScriptsProjectFactory.Variables => Variables;

        string IScriptsProjectFactory.CreateProject(string projectFolderPath) => CreateProject(projectFolderPath);
        #endregion
    }
}
