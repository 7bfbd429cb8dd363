/*
 * Reads a tree of notes from a binary stream. Read rewinds the stream and checks a leading version
 * number. For versions up to 27 it reads every note as a flat record, then links the records into
 * roots and children by GUID. Notes are first gathered in a dictionary by Id, together with the
 * child Ids each record lists, so links resolve no matter what order the records come in.
 * EnsureAvailable and ReadCount check each length or count against the bytes left in the stream
 * and throw InvalidDataException when a value cannot fit.
 */
using Welletec.Extensions;
using Welletec.Reports.DataModels;
using System;
using System.Collections.Generic;
using System.IO;
using Annotations = Welletec.Reports.DataModels.Notes;

namespace Welletec.Reports.IO
{
    internal class AnnotationsReaderWriter
    {
        #region Private Fields

        /// <summary>
        /// The stream must support Seek, Length and Position, because Read rewinds it and every
        /// bounds check compares against its length.
        /// </summary>
        private readonly Stream _Stream;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Создает средство чтения и записи аннотаций.
        /// </summary>
        /// <param name="stream">Поток данных.</param>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
        public AnnotationsReaderWriter(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            _Stream = stream;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Считывает аннотации.
        /// </summary>
        public Annotations Read()
        {
            // Rewinding first makes repeated calls read from the start of the stream.
            _Stream.Seek(0, SeekOrigin.Begin);
            var result = new Annotations();

            var version = _Stream.ReadInt32();

            // For any version above 27 the body is not read, and an empty Notes object is
            // returned.
            if (version <= 27)
            {
                // Both header strings are read only to move past them.
                _ = _Stream.ReadString(true); // author;
                _ = _Stream.ReadString(true); // user;

                var flatNoteDic = new Dictionary<Guid, DataModels.Note>();
                var childNoteIdsDic = new Dictionary<Guid, List<Guid>>();

                // ReadCount(1) only requires one remaining byte per note, which is a lower bound
                // rather than the full record size.
                var cnt = ReadCount(1);   // Количесво заметок.
                for (var i = 0; i < cnt; i++)    // Цикл по заметкам.
                {
                    var item = new DataModels.Note
                    {
                        AuthorId = _Stream.ReadString(true),
                        AuthorName = _Stream.ReadString(true),
                        Caption = _Stream.ReadString(true)
                    };
                    // This string is read and discarded to keep the stream aligned with the record
                    // layout.
                    _Stream.ReadString(true); // M_strInitName

                    item.PageId = _Stream.ReadString(true);
                    item.PageElementId = _Stream.ReadString(true);
                    item.Id = new Guid(_Stream.ReadBytes(16));
                    // Any nonzero 16-bit value means the note is completed.
                    item.IsCompleted = _Stream.ReadUInt16() != 0;

                    // Текстовая часть заметки.
                    long len = _Stream.ReadInt64();
                    // A zero length leaves Content null. A nonzero length is range-checked before
                    // the cast to int and decoded with the CP1251 encoding.
                    if (len != 0)
                    {
                        EnsureAvailable(len);
                        item.Content = Globals.Cp1251Encoding.GetString(_Stream.ReadBytes((int)len));
                    }

                    // Считывание списка детей.
                    childNoteIdsDic.Add(item.Id, new List<Guid>());
                    // Child links are 16-byte GUIDs, so a count of 3 needs at least 48 bytes left
                    // in the stream.
                    int n = ReadCount(16);
                    for (int j = 0; j < n; j++)
                    {
                        childNoteIdsDic[item.Id].Add(new Guid(_Stream.ReadBytes(16)));
                    }

                    // Считывание списка ссылок страниц
                    n = ReadCount(1);
                    for (int j = 0; j < n; j++)
                    {
                        string objectId = _Stream.ReadString(true);
                        string attrName = _Stream.ReadString(true);
                        item.PageElementItems.Add($"vertical:///object?id={objectId}&attr={attrName}");
                    }

                    // Считывание списка аннотаций изменения объекта
                    n = ReadCount(1);
                    for (int j = 0; j < n; j++)
                    {
                        // A zero flag byte marks an entry with nothing more to read.
                        if (_Stream.ReadByte() != 0)
                        {
                            string objectId = _Stream.ReadString(true);
                            string attrName = _Stream.ReadString(true);
                            double oldVal = BitConverter.ToDouble(_Stream.ReadBytes(8), 0);
                            double newVal = BitConverter.ToDouble(_Stream.ReadBytes(8), 0);
                            int type = _Stream.ReadInt32();
                            int size = _Stream.ReadInt32();
                            EnsureAvailable(size);
                            // The size-byte payload is skipped by seeking, and the fields read
                            // before it only advance the stream.
                            _Stream.Seek(size, SeekOrigin.Current);
                        }
                    }

                    // Both dictionaries are keyed by Id, so a second record with the same Id makes
                    // the earlier childNoteIdsDic.Add throw ArgumentException before this line
                    // runs.
                    flatNoteDic.Add(item.Id, item);
                }

                // Список корневых узлов.
                cnt = ReadCount(16);
                for (int i = 0; i < cnt; i++)
                {
                    var id = new Guid(_Stream.ReadBytes(16));
                    // Root Ids that match no note are skipped.
                    if (flatNoteDic.ContainsKey(id))
                    {
                        result.RootNotes.Add(flatNoteDic[id]);
                    }
                }

                // Вложение дочерних аннотаций.
                foreach (DataModels.Note item in flatNoteDic.Values)
                {
                    if (childNoteIdsDic.ContainsKey(item.Id))
                    {
                        foreach (var id in childNoteIdsDic[item.Id])
                        {
                            // Child Ids that match no note are dropped. The same Note instance is
                            // added wherever its Id is listed, so one note can be both a root and
                            // a child.
                            if (flatNoteDic.ContainsKey(id))
                            {
                                item.ChildNotes.Add(flatNoteDic[id]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Записывает аннотации.
        /// </summary>
        /// <param name="data">Модель данных.</param>
        public void Write(Annotations data)
        { }

        #endregion Public Methods

        #region Private Methods

        private void EnsureAvailable(long length)
        {
            // This rejects negative lengths and lengths beyond the bytes left; for example, with
            // Length 100 and Position 90 at most 10 is allowed.
            if (length < 0 || length > _Stream.Length - _Stream.Position)
            {
                throw new InvalidDataException();
            }
        }

        private int ReadCount(int itemSize)
        {
            var count = _Stream.ReadInt32();
            if (count > 0)
            {
                // The count is widened to long before multiplying so a large count cannot overflow
                // int. Counts of zero or less skip the check and make the caller's loops run zero
                // times.
                EnsureAvailable((long)count * itemSize);
            }

            return count;
        }

        #endregion Private Methods
    }
}
