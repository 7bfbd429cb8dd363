using System;
using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение, возникающее при обращении к классу, которого не существует в системе. 
    /// </summary>
    public class ClassNotFoundException : CoreException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="ClassNotFoundException"/>.
        /// </summary>
        /// <param name="classId"> Класс метаданных.</param>
        public ClassNotFoundException(short classId)
            : base(string.Format(ErrorStrings.ClassNotFound, classId))
        {
        }
        
        /// <summary>
        /// Инициализирует экземпляр <see cref="ClassNotFoundException"/>.
        /// </summary>
        /// <param name="type"> Класс.</param>
        public ClassNotFoundException(Type type)
            : base(string.Format(ErrorStrings.ClassNotFound, type.Name))
        {
        }
    }
}
