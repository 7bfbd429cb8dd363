using System;
using System.Collections.Generic;
using Welletec.Collections;
using Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Коллекция аннотаций.
    /// </summary>
    internal sealed class NoteCollection : ProtectedObservableCollection<Note>
    {
        /// <summary>
        /// The owner is either a Document or a Note; Add chooses which kind of new note to create
        /// based on its type.
        /// </summary>
        private readonly StatefulElement _Owner;

        /// <summary>
        /// Создает пустую коллекцию аннотаций верхнего уровня.
        /// </summary>
        /// <param name="document">Документ.</param>
        internal NoteCollection(Document document)
        {
            // A collection with a document owner holds top-level notes.
            _Owner = document ?? throw new ArgumentNullException(nameof(document));
        }

        /// <summary>
        /// Создает пустую коллекцию вложенных аннотаций.
        /// </summary>
        /// <param name="parentNote">Родительская аннотация.</param>
        internal NoteCollection(Note parentNote)
        {
            _Owner = parentNote ?? throw new ArgumentNullException(nameof(parentNote));
        }

        /// <summary>
        /// Создает и заполняет коллекцию аннотаций верхнего уровня по данным модели.
        /// </summary>
        /// <param name="data">Модель данных.</param>
        /// <param name="document">Документ.</param>
        internal NoteCollection(List<DataModels.Note> data, Document document)
            : this(document)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            foreach (var note in data)
            {
                // Loading uses the base Add, so the owner is not marked as changed.
                Add(new Note(note, document));
            }
        }

        /// <summary>
        /// Создает и заполняет коллекцию вложенных аннотаций по данным модели.
        /// </summary>
        /// <param name="data">Модель данных.</param>
        /// <param name="parentNote">Родительская аннотация.</param>
        internal NoteCollection(List<DataModels.Note> data, Note parentNote)
            : this(parentNote)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            foreach (var note in data)
            {
                Add(new Note(note, parentNote));
            }
        }

        /// <summary>
        /// Создает и добавляет в коллекцию аннотацию.
        /// </summary>
        /// <returns>Созданная аннотация.</returns>
        public Note Add()
        {
            // Any other owner type would throw, but the constructors only accept a Document or a
            // Note.
            var note = _Owner switch
            {
                Document doc => new Note(doc),
                Note parentNote => new Note(parentNote),
                _ => throw new InvalidOperationException()
            };

            Add(note);
            // Unlike loading, adding a note through this method marks the owner as changed.
            _Owner.SetState(StatefulElementState.Changed);
            return note;
        }

        /// <summary>
        /// Удаляет указанную аннотацию из коллекции.
        /// </summary>
        /// <param name="note">Удаляемая аннотация.</param>
        /// <returns>true - аннотация успешно удалена; в противном случае - false.</returns>
        public bool Remove(Note? note)
        {
            // A null note is treated as not found, not as an error.
            if (note == null)
            {
                return false;
            }

            var result = base.Remove(note);

            // The owner is marked as changed only if a note was actually removed, so removing a
            // note that is not in the list changes nothing.
            if (result)
            {
                _Owner.SetState(StatefulElementState.Changed);
            }

            return result;
        }
    }
}
