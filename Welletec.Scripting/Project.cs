using System.Reflection;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

namespace Welletec.Scripting
{
    /// <summary>
    /// A C# project file (.csproj) loaded for an in-memory build: its assembly name, its
    /// <c>Compile</c> items and its <c>Reference</c> items (hint paths or framework names).
    /// </summary>
    public class Project
    {
        private Project(string path, string assemblyName, IReadOnlyList<string> sources, IReadOnlyList<string> references)
        {
            Path = path;
            AssemblyName = assemblyName;
            Sources = sources;
            References = references;
        }

        public string Path { get; }

        public string AssemblyName { get; }

        /// <summary>Source files, relative to the project folder.</summary>
        public IReadOnlyList<string> Sources { get; }

        /// <summary>Full paths of referenced files (hint paths); framework names are taken from the running runtime.</summary>
        public IReadOnlyList<string> References { get; }

        public static Project Load(string projectPath)
        {
            if (string.IsNullOrEmpty(projectPath))
                throw new ArgumentNullException(nameof(projectPath));

            var root = XDocument.Load(projectPath).Root;
            var folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(projectPath));
            var items = root.Descendants().Where(e => e.Name.LocalName == "Compile")
                .Select(e => (string)e.Attribute("Include")).Where(s => !string.IsNullOrEmpty(s)).ToList();
            var references = root.Descendants().Where(e => e.Name.LocalName == "HintPath")
                .Select(e => System.IO.Path.Combine(folder, e.Value.Trim())).ToList();
            var assemblyName = root.Descendants().FirstOrDefault(e => e.Name.LocalName == "AssemblyName")?.Value
                ?? System.IO.Path.GetFileNameWithoutExtension(projectPath);

            return new Project(projectPath, assemblyName, items, references);
        }

        public BuildResult Build()
        {
            var folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
            var trees = Sources.Select(file => CSharpSyntaxTree.ParseText(
                File.ReadAllText(System.IO.Path.Combine(folder, file)), path: file)).ToList();

            // Hint paths first, then the assemblies of the running process and the runtime's own.
            var files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var file in References.Where(File.Exists))
                files.TryAdd(System.IO.Path.GetFileNameWithoutExtension(file), file);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location)))
                files.TryAdd(assembly.GetName().Name, assembly.Location);
            foreach (var file in ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES") ?? string.Empty).Split(System.IO.Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries))
                files.TryAdd(System.IO.Path.GetFileNameWithoutExtension(file), file);

            var compilation = CSharpCompilation.Create(AssemblyName, trees,
                files.Values.Select(file => MetadataReference.CreateFromFile(file)),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, optimizationLevel: OptimizationLevel.Release));

            using var output = new MemoryStream();
            var emit = compilation.Emit(output);
            var log = emit.Diagnostics.Where(d => d.Severity != DiagnosticSeverity.Hidden).Select(d => new CompilationLogEntry(
                d.Severity switch { DiagnosticSeverity.Error => LogLevel.Error, DiagnosticSeverity.Warning => LogLevel.Warning, _ => LogLevel.Info },
                d.Id, d.Location.SourceTree?.FilePath, d.Location.SourceSpan.Start, d.Location.SourceSpan.End, d.GetMessage())).ToList();

            return new BuildResult(emit.Success, emit.Success ? output.ToArray() : null, log);
        }
    }

    /// <summary>Result of <see cref="Project.Build"/>.</summary>
    public class BuildResult
    {
        public BuildResult(bool success, byte[] assembly, IReadOnlyList<CompilationLogEntry> compilationLog)
        {
            Success = success;
            Assembly = assembly;
            CompilationLog = compilationLog;
        }

        public bool Success { get; }

        /// <summary>Image of the built assembly, or null when the build failed.</summary>
        public byte[] Assembly { get; }

        public IReadOnlyList<CompilationLogEntry> CompilationLog { get; }
    }

    public enum LogLevel
    {
        Info,
        Warning,
        Error
    }

    /// <summary>A compiler message; positions are character offsets in <see cref="FileName"/>.</summary>
    public class CompilationLogEntry
    {
        public CompilationLogEntry(LogLevel level, string code, string fileName, int startPosition, int endPosition, string message)
        {
            Level = level;
            Code = code;
            FileName = fileName;
            StartPosition = startPosition;
            EndPosition = endPosition;
            Message = message;
        }

        public LogLevel Level { get; }
        public string Code { get; }
        public string FileName { get; }
        public int StartPosition { get; }
        public int EndPosition { get; }
        public string Message { get; }
    }
}
