using System;
using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение, возникающее при отсутствии сборки в файловом репозитории.
    /// </summary>
    public class AssemblyFileNotFoundException : Exception
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="AssemblyFileNotFoundException"/>.
        /// </summary>
        public AssemblyFileNotFoundException(string assemblyName)
            : base(string.Format(ErrorStrings.FileAssemblyNotFound, assemblyName))
        {
        }

        /// <summary>
        /// Инициализирует экземпляр <see cref="AssemblyFileNotFoundException"/>.
        /// </summary>
        public AssemblyFileNotFoundException(string assemblyName, Exception innerException)
            : base(string.Format(ErrorStrings.FileAssemblyNotFound, assemblyName), innerException)
        {
        }
    }
}
