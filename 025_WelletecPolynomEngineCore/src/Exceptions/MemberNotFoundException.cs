using Welletec.Polynom.Engine.Core.Resources;

namespace Welletec.Polynom.Engine.Core.Exceptions
{
    /// <summary>
    /// Исключение, возникающее при обращении к члену класса, которого не существует в системе. 
    /// </summary>
    public class MemberNotFoundException : CoreException
    {
        /// <summary>
        /// Инициализирует экземпляр <see cref="MemberNotFoundException"/>.
        /// </summary>
        /// <param name="name"> Имя члена.</param>
        public MemberNotFoundException(string name)
            : base(string.Format(ErrorStrings.ClassMemberNotFound, name))
        {
        }
    }
}
