using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Аннотации.
    /// </summary>
    internal class Note
    {
        /// <summary>
        /// Создает объект с параметрами по умолчанию.
        /// </summary>
        public Note()
        {
            // Both lists are created here and exposed without setters, so a reader fills them in
            // place and they are never null.
            ChildNotes = new List<Note>();
            PageElementItems = new List<string>();
        }

        /// <summary>
        /// Дочерние аннотации.
        /// </summary>
        public List<Note> ChildNotes { get; }

        /// <summary>
        /// Неизменяемый индентификатор аннотации.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Идентификатор автора.
        /// </summary>
        public string? AuthorId { get; set; }

        /// <summary>
        /// Имя автора.
        /// </summary>
        public string? AuthorName { get; set; }

        /// <summary>
        /// Описание.
        /// </summary>
        public string? Caption { get; set; }

        /// <summary>
        /// Идентификатор страницы.
        /// </summary>
        public string? PageId { get; set; }

        /// <summary>
        /// Идентификатор элемента страницы.
        /// </summary>
        public string? PageElementId { get; set; }

        /// <summary>
        /// Значение, показывающее, является ли аннотация заакрытой (разобранной).
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Содержимое.
        /// </summary>
        public string? Content { get; set; }

        /// <summary>
        /// Привязанные элементы страницы (URL).
        /// </summary>
        public List<string> PageElementItems { get; }
    }

    /// <summary>
    /// Container for a whole notes tree; only the top-level notes sit here, and deeper notes hang
    /// off their parents' ChildNotes.
    /// </summary>
    internal class Notes
    {
        public Notes()
        {
            // Created empty here, so a stream whose version the reader skips still yields an empty
            // list rather than null.
            RootNotes = new List<Note>();
        }

        /// <summary>
        /// Корневые аннотации.
        /// </summary>
        public List<Note> RootNotes { get; }
    }
}
