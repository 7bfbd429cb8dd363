using Welletec.Reports.Builder.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Данные, необходимые для построения комплекта обозначений.
    /// </summary>
    public class ComplectDesignationData
    {
        #region Конструктор

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public ComplectDesignationData()
        {
            // Both members start non-null so a freshly created instance can be saved or read
            // without null checks; the list has no setter and is filled in place.
            DocumentsDesignations = new List<DocumentDesignationData>();
            Designation = string.Empty;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Обозначение комплекта.
        /// </summary>
        public string Designation { get; set; }

        /// <summary>
        /// Обозначения документов.
        /// </summary>
        public List<DocumentDesignationData> DocumentsDesignations { get; }

        #endregion

        #region Методы, публичные

        /// <summary>
        /// Читает из потока данные комплекта обозначений.
        /// </summary>
        /// <param name="dataStream">Поток чтения данных комплекта обозначений.</param>
        /// <returns>Данные для построения комплекта обозначений.</returns>
        public static ComplectDesignationData Load(Stream dataStream)
        {
            if (dataStream == null)
            {
                throw new ArgumentNullException(nameof(dataStream));
            }
            // Each call wraps the given stream in a new reader-writer and does not dispose it, so
            // the stream stays open and remains owned by the caller.
            DesignationsReaderWriter reader = new DesignationsReaderWriter(dataStream);

            return reader.Read();
        }

        /// <summary>
        /// Сохраняет данные комплекта обозначений в потоке.
        /// </summary>
        /// <param name="dataStream">Поток для сохранения данных комплекта обозначений.</param>
        public void Save(Stream dataStream)
        {
            if (dataStream == null)
            {
                throw new ArgumentNullException(nameof(dataStream));
            }
            // The writer is not disposed here, so the caller keeps ownership of the stream and
            // decides when to flush and close it.
            DesignationsReaderWriter reader = new DesignationsReaderWriter(dataStream);
            reader.Write(this);
        }

        #endregion
    }
}
