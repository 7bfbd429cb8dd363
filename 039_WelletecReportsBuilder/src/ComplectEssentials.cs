using Welletec.Reports.Builder.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Данные для построения комплекта документов.
    /// </summary>
    public class ComplectEssentials
    {
        #region Конструктор

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public ComplectEssentials()
        {
            // Every collection exists from construction, so a parsed or new instance can be filled
            // and saved without null checks.
            Pages = new List<PageEssentials>();
            BannedPages = new List<BannedPageEssentials>();
            Parameters = new ReportBuilderParameters();
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Реквизиты страниц комплекта.
        /// </summary>
        public List<PageEssentials> Pages { get; }

        /// <summary>
        /// Реквизиты запрещенных (удаленных) страниц комплекта.
        /// </summary>
        public List<BannedPageEssentials> BannedPages { get; }

        /// <summary>
        /// Параметры построения отчета. Необходимы для подготовки отчета к обновлению.
        /// </summary>
        public ReportBuilderParameters Parameters { get; }

        #endregion

        #region Методы, публичные

        /// <summary>
        /// Читает из потока данные комплекта.
        /// </summary>
        /// <param name="dataStream">Поток чтения данных комплекта документов.</param>
        /// <returns>Данные для построения комплекта документов.</returns>
        public static ComplectEssentials Parse(Stream dataStream)
        {
            if (dataStream == null)
            {
                throw new ArgumentNullException(nameof(dataStream));
            }

            // The false argument is passed for reading and true for writing; the reader-writer is
            // disposed after one read.
            using (EssentialsReaderWriter reader = new EssentialsReaderWriter(dataStream, false))
            {
                return reader.Read();
            }
        }

        /// <summary>
        /// Сохраняет данные комплекта в потоке.
        /// </summary>
        /// <param name="dataStream">Поток сохранения данных комплекта документов.</param>
        public void Save(Stream dataStream)
        {
            if (dataStream == null)
            {
                throw new ArgumentNullException(nameof(dataStream));
            }

            // The writer is disposed as soon as this object has been written.
            using (EssentialsReaderWriter writer = new EssentialsReaderWriter(dataStream, true))
            {
                writer.Write(this);
            }
        }

        #endregion
    }
}
