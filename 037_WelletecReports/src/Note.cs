/*
 * Holds one editable note in a tree of notes that belongs to a document, and tracks its edit state
 * through the StatefulElement base. A note created from scratch starts as New with a fresh GUID
 * and empty strings. A note built from a DataModels.Note starts as Normal and copies that model's
 * Id, fields and page links, and builds its child notes recursively through NoteCollection. State
 * moves in both directions: Changed is pushed up to the Document, while Normal and Destroyed are
 * pushed down to every child note. ToDataModel reverses the load, rebuilding the data-model tree
 * depth first.
 */
using DataModels = Welletec.Reports.DataModels;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Welletec.Reports
{
    /// <summary>
    /// Аннотации.
    /// </summary>
    internal sealed class Note : StatefulElement
    {
        #region Private Fields

        private string _AuthorId;
        private string _AuthorName;
        private string _Caption;
        private string _Content;
        private bool _IsCompleted;
        private string _PageElementId;
        private string _PageId;

        #endregion Private Fields

        #region Internal Constructors

        /// <summary>
        /// Создает аннотацию.
        /// </summary>
        /// <param name="document">Документ.</param>
        internal Note(Document document)
            : base(StatefulElementState.New)
        {

            // A top-level note has no parent, and its Document comes straight from the argument.
            Document = document ?? throw new ArgumentNullException(nameof(document));
            ParentNote = null;
            // Id has only a getter, so the GUID chosen here stays fixed for the note's whole life.
            Id = Guid.NewGuid();
            _AuthorId = string.Empty;
            _AuthorName = string.Empty;
            _Caption = string.Empty;
            _PageId = string.Empty;
            _PageElementId = string.Empty;
            _IsCompleted = false;
            _Content = string.Empty;

            // The child collection is owned by the document, so NoteCollection.Add on it creates
            // notes through the Note(Document) constructor.
            PageElementItems = new ObservableCollection<string>();
            Notes = new NoteCollection(document);
            // Any add, remove or replace in PageElementItems marks the note Changed.
            PageElementItems.CollectionChanged += OnPageElementItemsCollectionChanged;
        }

        /// <summary>
        /// Создает вложенную аннотацию.
        /// </summary>
        /// <param name="parenNote">Родительская аннотация.</param>
        internal Note(Note parenNote)
            : base(StatefulElementState.New)
        {

            if (parenNote == null)
            {
                throw new ArgumentNullException(nameof(parenNote));
            }

            // A nested note takes its Document from its parent, so every note in a subtree shares
            // one document.
            Document = parenNote.Document;
            ParentNote = parenNote;
            Id = Guid.NewGuid();
            _AuthorId = string.Empty;
            _AuthorName = string.Empty;
            _Caption = string.Empty;
            _PageId = string.Empty;
            _PageElementId = string.Empty;
            _IsCompleted = false;
            _Content = string.Empty;

            PageElementItems = new ObservableCollection<string>();
            // Passing this makes the note the owner, so children added later get this note as
            // their ParentNote and report changes to it.
            Notes = new NoteCollection(this);
            PageElementItems.CollectionChanged += OnPageElementItemsCollectionChanged;
        }

        /// <summary>
        /// Создает аннотацию из данных модели.
        /// </summary>
        /// <param name="data">Модель данных.</param>
        /// <param name="document">Документ.</param>
        internal Note(DataModels.Note data, Document document)
            : base(StatefulElementState.Normal)
        {

            // Loaded notes start as Normal rather than New, because their content already matches
            // the stored data.
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            Document = document ?? throw new ArgumentNullException(nameof(document));
            ParentNote = null;
            Id = data.Id;
            // The string fields can be null here, because the data model's properties are
            // nullable.
            _AuthorId = data.AuthorId;
            _AuthorName = data.AuthorName;
            _Caption = data.Caption;
            _PageId = data.PageId;
            _PageElementId = data.PageElementId;
            _IsCompleted = data.IsCompleted;
            _Content = data.Content;

            // The handler is attached after the collection is filled, so the items copied from the
            // data model do not count as an edit.
            PageElementItems = new ObservableCollection<string>(data.PageElementItems);
            // Children are built through the document-owned collection constructor, so each loaded
            // child gets Document as its owner, and its ParentNote is null.
            Notes = new NoteCollection(data.ChildNotes, document);
            PageElementItems.CollectionChanged += OnPageElementItemsCollectionChanged;
        }

        /// <summary>
        /// Создает аннотацию из данных модели.
        /// </summary>
        /// <param name="data">Модель данных.</param>
        /// <param name="parenNote">Родительская аннотация.</param>
        internal Note(DataModels.Note data, Note parenNote)
            : base(StatefulElementState.Normal)
        {

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (parenNote == null)
            {
                throw new ArgumentNullException(nameof(parenNote));
            }

            Document = parenNote.Document;
            ParentNote = parenNote;
            Id = data.Id;
            _AuthorId = data.AuthorId;
            _AuthorName = data.AuthorName;
            _Caption = data.Caption;
            _PageId = data.PageId;
            _PageElementId = data.PageElementId;
            _IsCompleted = data.IsCompleted;
            _Content = data.Content;

            PageElementItems = new ObservableCollection<string>(data.PageElementItems);
            // The children are built with this note as their parent and owner, so loaded
            // grandchildren point to the note they are stored under.
            Notes = new NoteCollection(data.ChildNotes, this);
            PageElementItems.CollectionChanged += OnPageElementItemsCollectionChanged;
        }

        #endregion Internal Constructors

        #region Public Properties

        /// <summary>
        /// Идентификатор автора.
        /// </summary>
        public string? AuthorId
        {
            get => _AuthorId;
            set => SetField(ref _AuthorId, value);
        }

        /// <summary>
        /// Имя автора.
        /// </summary>
        public string? AuthorName
        {
            get => _AuthorName;
            set => SetField(ref _AuthorName, value);
        }

        /// <summary>
        /// Описание.
        /// </summary>
        public string? Caption
        {
            get => _Caption;
            set => SetField(ref _Caption, value);
        }

        /// <summary>
        /// Содержимое.
        /// </summary>
        public string? Content
        {
            get => _Content;
            set => SetField(ref _Content, value);
        }

        /// <summary>
        /// Неизменяемый индентификатор аннотации.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Значение, показывающее, является ли аннотация заакрытой (разобранной).
        /// </summary>
        public bool IsCompleted
        {
            get => _IsCompleted;
            set => SetField(ref _IsCompleted, value);
        }

        /// <summary>
        /// Дочерние аннотации.
        /// </summary>
        public NoteCollection Notes { get; }

        /// <summary>
        /// Идентификатор элемента страницы.
        /// </summary>
        public string? PageElementId
        {
            get => _PageElementId;
            set => SetField(ref _PageElementId, value);
        }

        /// <summary>
        /// Привязанные элементы страницы (URL).
        /// </summary>
        public ObservableCollection<string> PageElementItems { get; }

        /// <summary>
        /// Идентификатор страницы.
        /// </summary>
        public string? PageId
        {
            get => _PageId;
            set => SetField(ref _PageId, value);
        }

        /// <summary>
        /// Родительская аннотация.
        /// </summary>
        public Note? ParentNote { get; }

        #endregion Public Properties

        #region Internal Properties

        /// <summary>
        /// Документ.
        /// </summary>
        public Document Document { get; }

        #endregion Internal Properties

        #region Internal Methods

        /// <summary>
        /// Создает модель данных.
        /// </summary>
        /// <returns>Модель данных.</returns>
        internal DataModels.Note ToDataModel()
        {
            // Id is copied rather than regenerated, so a note keeps the same GUID across a save
            // and reload.
            var data = new DataModels.Note
            {
                Id = Id,
                AuthorId = _AuthorId,
                AuthorName = _AuthorName,
                Caption = _Caption,
                PageId = _PageId,
                PageElementId = _PageElementId,
                IsCompleted = _IsCompleted,
                Content = _Content
            };
            data.PageElementItems.AddRange(PageElementItems);
            // Each child converts itself recursively, so the returned tree keeps the child order
            // and nesting of Notes.
            data.ChildNotes.AddRange(Notes.Select(item => item.ToDataModel()));
            return data;
        }

        #endregion Internal Methods

        #region Protected Methods

        protected override void OnStateChangingOverride(StatefulElementState newState)
        {
            // Destroying a note destroys every child before its own state changes, and each child
            // passes this on to its own children.
            if (newState == StatefulElementState.Destroyed)
            {
                foreach (var note in Notes)
                {
                    note.SetState(StatefulElementState.Destroyed);
                }
            }
        }

        protected override void OnStateChangedOverride()
        {
            // A change is reported straight to the Document, not to ParentNote.
            if (State == StatefulElementState.Changed)
            {
                Document?.SetState(StatefulElementState.Changed);
            }
            else if (State == StatefulElementState.Normal)
            {
                // Returning to Normal, for example after the document is saved, clears the state
                // of all descendants as well.
                foreach (var note in Notes)
                {
                    note.SetState(StatefulElementState.Normal);
                }
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private void OnPageElementItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the linked page elements, whatever its kind, counts as an edit of the
            // note.
            SetState(StatefulElementState.Changed);
        }

        #endregion Private Methods
    }
}
