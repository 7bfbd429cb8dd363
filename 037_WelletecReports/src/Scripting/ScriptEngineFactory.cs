/*
 * Compiles the report's scripts into an assembly, loads it and wraps its main type in a
 * ScriptEngine. Create calls Compile, which makes a unique temporary folder, has the project
 * factory write a project into it, builds it with BuildProject and deletes the folder afterwards.
 * Build errors are turned into ScriptCompilationLogEntry items: ConvertLogEntry and
 * ConvertSymbolPosition map raw character offsets in the generated source back to a script id and
 * a line and column inside that script's body. After loading, Create copies every factory
 * variable's value into the matching public static field of the main class before the engine is
 * returned.
 */
using System.Reflection;
using Welletec.Scripting;

namespace Welletec.Reports.Scripting
{
    /// <summary>
    /// Представляет средства создания для скриптов шаблона отчёта.
    /// </summary>
    public class ScriptEngineFactory
    {
        #region Constants
        /// <summary>
        /// Шаблон названия папки со скриптами.
        /// </summary>
        private const string SCRIPTS_FOLDER_TEMPLATE = "Welletec.ReportsScripts_{0}";
        #endregion

        #region Public properties
        /// <summary>
        /// Возвращает используемую фабрику проекта.
        /// </summary>
        public IScriptsProjectFactory ProjectFactory { get; }
        #endregion

        #region Constructor
        /// <summary>
        /// Инициализирует создание для скриптов шаблона отчёта.
        /// </summary>
        /// <param name="projectFactory">Используемая фабрика проекта.</param>
        public ScriptEngineFactory(IScriptsProjectFactory projectFactory)
        {
            // The protected parameterless constructor chains here with a new
            // ScriptsProjectFactory, so the factory is never null after construction.
            ProjectFactory = projectFactory ?? throw new ArgumentNullException(nameof(projectFactory));
        }

        /// <summary>
        /// Инициализирует создание для скриптов шаблона отчёта.
        /// </summary>
        protected ScriptEngineFactory() : this(new ScriptsProjectFactory()) { }
        #endregion

        #region Public methods
        /// <summary>
        /// Создаёт средства для работы со скриптами.
        /// </summary>
        /// <returns>Созданный экземпляр средств для работы со скриптами.</returns>
        public ScriptEngine Create()
        {
            // It stays null only if the try block throws, and every catch rethrows, so it is
            // non-null after the try.
            Assembly buildedAssembly = null;
            try
            {
                // Compile can throw a ScriptCompilationException itself, or it can return a result
                // with no assembly and a filled Errors list; both cases end up in the catch blocks
                // below.
                var buildResult = Compile();
                // This exception is thrown inside the try, so the catch below catches it again and
                // appends the build-failed resource string as the last message.
                if (buildResult.Assembly != null)
                    buildedAssembly = Assembly.Load(buildResult.Assembly);
                else
                    throw new ScriptCompilationException(buildResult.Errors.Select(entry => entry.Message).ToList());
            }
            catch (ScriptCompilationException ex)
            {
                // The original messages are kept in order and the resource text is added at the
                // end; for example, two compiler errors give three messages.
                throw new ScriptCompilationException(new List<string>(ex.Errors) { Welletec.Reports.Resources.ScriptsLibraryBuildFailed });
            }
            catch (Exception ex)
            {
                // Any other failure, such as Assembly.Load rejecting the bytes, is reported as its
                // message followed by the same resource text.
                throw new ScriptCompilationException(new[] { ex.Message, Welletec.Reports.Resources.ScriptsLibraryBuildFailed });
            }

            // The type name is "<assembly name>.<main class>". This works because
            // ScriptsProjectFactory uses one generated string as both the namespace and the
            // assembly name, which gives, for example, "Welletec.ReportsScripts_<32 hex
            // digits>.AllScripts".
            var mainType = buildedAssembly.GetType($"{buildedAssembly.GetName().Name}.{this.ProjectFactory.MainClassName}");
            foreach (var variable in this.ProjectFactory.Variables)
            {
                // Variables are emitted as public static fields of the generated class, so lookup
                // is static and public; IgnoreCase lets a variable's name differ from its field
                // only in letter case. Variables that have no matching field are skipped silently.
                var fieldInfo = mainType.GetField(variable.Name, BindingFlags.Static | BindingFlags.IgnoreCase | BindingFlags.Public);
                if (fieldInfo != null)
                    fieldInfo.SetValue(null, variable.Value);
            }

            // Only the main class's fields are set here. The wrappers in the Globals class forward
            // to methods of the main class, so the script bodies read these fields.
            return new ScriptEngine(mainType);
        }
        #endregion

        #region Compile
        /// <summary>
        /// Компилирует проект для получения сборки.
        /// </summary>
        /// <returns>Результат компиляции.</returns>
        public ScriptsBuildingResult Compile()
        {
            // TEMP is used when it is set and not empty; otherwise the code falls back to a Temp
            // folder under the roaming application data folder.
            var buildTempDir = Environment.GetEnvironmentVariable("TEMP");
            if (string.IsNullOrEmpty(buildTempDir))
                buildTempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Temp");
            // The "N" format gives 32 hex digits with no dashes, so each call builds in its own
            // folder and parallel builds do not collide.
            var scriptFolderPath = Path.Combine(buildTempDir, string.Format(SCRIPTS_FOLDER_TEMPLATE, Guid.NewGuid().ToString("N")));
            if (!Directory.Exists(scriptFolderPath))
                Directory.CreateDirectory(scriptFolderPath);

            // The factory writes all source and project files into the folder and returns the path
            // of the project file, which is then loaded below.
            string projectPath = this.ProjectFactory.CreateProject(scriptFolderPath);

            try
            {
                // BuildProject reads source files from this folder to map errors, so it must
                // finish before the finally block deletes the folder.
                return BuildProject(projectPath);
            }
            catch (Exception ex)
            {
                throw new ScriptCompilationException(new[] { "Библиотека скриптов не сформирована.", ex.Message });
            }
            finally
            {
                // The folder is removed recursively after the build, whether it succeeded or
                // failed; the result holds the assembly as bytes, so nothing in the folder is
                // needed afterwards.
                if (!string.IsNullOrEmpty(scriptFolderPath) && Directory.Exists(scriptFolderPath))
                    Directory.Delete(scriptFolderPath, true);
            }
        }

        /// <summary>
        /// Компилирует проект.
        /// </summary>
        /// <param name="projectPath">Путь до файла проекта.</param>
        /// <returns>Результат компиляции проекта.</returns>
        private ScriptsBuildingResult BuildProject(string projectPath)
        {
            // Errors starts as an empty list, and Assembly is set only on success, which is how
            // Create tells the two outcomes apart.
            var result = new ScriptsBuildingResult();
            try
            {
                var project = Welletec.Scripting.Project.Load(projectPath);
                var buildResult = project.Build();
                // A null build result counts as a failure and goes to the last branch.
                if (buildResult?.Success == true)
                {
                    result.Assembly = buildResult.Assembly;
                }
                else if (buildResult != null)
                {
                    // Only entries at Error level or higher are kept, grouped by source file so
                    // that each file is read once for position mapping.
                    var allErrors = buildResult.CompilationLog
                        .Where(entry => entry.Level >= LogLevel.Error)
                        .GroupBy(entry => entry.FileName)
                        .ToArray();

                    foreach (var errorGroup in allErrors)
                    {
                        if (!string.IsNullOrEmpty(errorGroup.Key))
                        {
                            // The file name in the log is relative to the project folder. The
                            // generated text is read back so that ConvertLogEntry can find which
                            // method the error offset falls in.
                            string fileContent = File.ReadAllText(Path.Combine(Path.GetDirectoryName(projectPath), errorGroup.Key));
                            result.Errors.AddRange(errorGroup.Select(entry => ConvertLogEntry(entry, fileContent)));
                        }
                        else
                        {
                            // Entries that have no file name cannot be mapped, so they are stored
                            // with an empty script id and zero positions.
                            foreach (var entry in errorGroup)
                                AddError(entry.Code, entry.Message);
                        }
                    }
                }
                else
                {
                    // A null build result gives a single error with code "0" and the generic
                    // build-failed text.
                    AddError("0", Welletec.Reports.Resources.ScriptsLibraryBuildFailed);
                }
            }
            catch (Exception ex)
            {
                // Any exception while loading or building, or while reading a source file, becomes
                // one error with code "0" instead of propagating, so Compile still returns a
                // result.
                AddError("0", ex.Message);
            }
            return result;

            // This local function captures result, so each call appends straight to the returned
            // Errors list.
            void AddError(string code, string message) => result.Errors.Add(new ScriptCompilationLogEntry(code, Guid.Empty, 0, 0, 0, 0, message));
        }

        /// <summary>
        /// Приводит ошибку компиляции к внутреннему формату.
        /// </summary>
        /// <param name="entry">Компиляционная ошибка.</param>
        /// <param name="fileContent">Содержимое модифицированного файла с кодом скрипта.</param>
        /// <returns>Ошибка компиляции.</returns>
        private ScriptCompilationLogEntry ConvertLogEntry(CompilationLogEntry entry, string fileContent)
        {
            // If the file content is empty, or a marker is not found, the entry keeps the zero
            // positions and the empty id set below.
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            int bodyStartPosition = 0;
            int startLineNumber = 0;
            int startColumnNumber = 0;
            int endLineNumber = 0;
            int endColumnNumber = 0;
            Guid scriptId = Guid.Empty;

            if (!string.IsNullOrEmpty(fileContent))
            {
                const string SEARCHING_PUBLIC_TEMPLATE = "public static ";

                // Searching backwards from the error offset finds the nearest preceding generated
                // method header, that is, the method that contains the error.
                int signatureBeginPosition = fileContent.LastIndexOf(SEARCHING_PUBLIC_TEMPLATE, entry.StartPosition, StringComparison.Ordinal);
                if (signatureBeginPosition >= 0)
                {
                    const string bodyStartToken = "{";
                    const int tokenLength = 3;

                    // The first "{" after the header is the body's opening brace, which
                    // CreateProject writes on its own line right after the signature.
                    int functionBodyStart = fileContent.IndexOf(bodyStartToken, signatureBeginPosition, StringComparison.Ordinal);
                    if (functionBodyStart >= 0)
                    {
                        // The body is taken to start three characters past the brace, and the
                        // error offsets are then made relative to that point.
                        bodyStartPosition = functionBodyStart + tokenLength;
                        // The split starts at the first body character, so the first element is
                        // the first body line, matching positions taken relative to the body start.
                        var lines = fileContent.Substring(bodyStartPosition).Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                        // Start and end offsets are converted separately, so an error can span
                        // several lines of the body.
                        ConvertSymbolPosition(entry.StartPosition - bodyStartPosition, lines, out startLineNumber, out startColumnNumber);
                        ConvertSymbolPosition(entry.EndPosition - bodyStartPosition, lines, out endLineNumber, out endColumnNumber);
                    }

                    // In the header "public static int S<id>(...)", the first "(" ends the method
                    // name.
                    var argumentsStart = fileContent.IndexOf("(", signatureBeginPosition, StringComparison.Ordinal);
                    if (argumentsStart >= 0)
                    {
                        var idStart = fileContent.LastIndexOf(" ", argumentsStart, StringComparison.Ordinal);
                        // The last space before "(" comes just before the "S" prefix, so skipping
                        // two characters leaves the 32 hex digits of the id; if parsing fails,
                        // scriptId stays Guid.Empty.
                        if (idStart >= 0)
                            Guid.TryParse(fileContent.Substring(idStart + 2, argumentsStart - idStart - 2).Trim(), out scriptId);
                    }
                }
            }

            return new ScriptCompilationLogEntry(entry.Code, scriptId, startLineNumber, startColumnNumber, endLineNumber, endColumnNumber, entry.Message);
        }

        /// <summary>
        /// Перводит позицию в строке в позицию в столбце.
        /// </summary>
        /// <param name="position">Позиция в строке.</param>
        /// <param name="lines">Строки кода.</param>
        /// <param name="lineNumber">Номер строки.</param>
        /// <param name="columnNumber">Номер столбца.</param>
        private void ConvertSymbolPosition(int position, string[] lines, out int lineNumber, out int columnNumber)
        {
            // The line starts at 0, and the column starts as the whole offset, which is then
            // reduced one line at a time.
            lineNumber = 0;
            columnNumber = position;
            foreach (var line in lines)
            {
                // The loop stops at the first line that is longer than the remaining offset; that
                // line holds the position.
                if (line.Length > columnNumber) break;

                columnNumber -= (line.Length + Environment.NewLine.Length);
                lineNumber++;
            }
        }
        #endregion
    }
}
