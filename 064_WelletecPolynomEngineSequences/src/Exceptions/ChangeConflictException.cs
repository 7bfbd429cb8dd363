using Welletec.Polynom.Engine.Sequences.Resources;

namespace Welletec.Polynom.Engine.Sequences.Exceptions
{
    /// <summary>
    /// Это исключение возникает при неудачной попытке записать изменения в хранилище последовательносте
    /// будь то создание или редактирование.
    /// </summary>
    public class ChangeConflictException : SequencesException
    {
        /// <summary>
        /// The message comes from the ChangeConflict resource string for the current resource
        /// culture.
        /// </summary>
        public ChangeConflictException() : base(ErrorStrings.ChangeConflict)
        {
        }
    }
}
