using System;

namespace Welletec.Reports.Builder
{
    /// <summary>
    /// Представляет ячейку таблицы промежуточного слоя данных, в которые может быть записан текст и/или изображение 
    /// для дальнейшего создания электронного отчета.
    /// </summary>
    public class IntermediateTableCell
    {
        /// <summary>
        /// Инициализирует экземпляр класса <see cref="IntermediateTableCell"/>.
        /// </summary>
        /// <param name="row">Строка таблицы промежуточного слоя данных, которой принадлежит создаваемая ячейка.</param>
        /// <param name="sectionTableCell">Ячейка начальной таблицы выходной модели документа.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="row"/> имеет значение <see langword="null"/>.
        /// <para>- или -</para>
        /// <paramref name="sectionTableCell"/> имеет значение <see langword="null"/>.
        /// </exception>
        internal IntermediateTableCell(IntermediateTableRow row, OutputModelSectionTableCell sectionTableCell)
        {
            // The column, span and skip flag are copied from the source cell when the cell is
            // created and never change afterwards.
            Row = row ?? throw new ArgumentNullException(nameof(row));
            SectionTableCell = sectionTableCell ?? throw new ArgumentNullException(nameof(sectionTableCell));

            Column = sectionTableCell.Column.Index;
            ColumnSpan = sectionTableCell.ColumnSpan;
            SkipIfLineIsEmpty = SectionTableCell.SkipIfLineIsEmpty;

            // Text and image start with the source cell's parameters. They are new objects, so
            // changing them leaves the source cell untouched.
            Text = new Text();
            Text.SetParameters(sectionTableCell.TextParameters);

            Image = new Image();
            Image.SetParameters(sectionTableCell.ImageParameters);
        }

        /// <summary>
        /// Возвращает строку таблицы промежуточного слоя данных, которой принадлежит текущая ячейка.
        /// </summary>
        public IntermediateTableRow Row { get; }

        /// <summary>
        /// Возвращает ячейку начальной таблицы выходной модели документа, установленные параметры которой по умолчанию используются
        /// для ячеек, в которые записывается текст и/или изображение.
        /// </summary>
        public OutputModelSectionTableCell SectionTableCell { get; }
        /// <summary>
        /// Возвращает индекс столбца таблицы, который занимает текущая ячейка.
        /// </summary>
        public int Column { get; }
        /// <summary>
        /// Возвращает количество столбцов таблицы, которое занимает текущая ячейка.
        /// </summary>
        public int ColumnSpan { get; }

        /// <summary>
        /// Получает значение, определяющее, является ли ячейка пустой.
        /// </summary>
        /// <remarks>
        /// Если в текущую ячейку не будет записан текст и/или изображение с помощью свойств <see cref="Text"/> и <see cref="Image"/> соответственно,
        /// при создании выходной модели документа в неё будет записано содержимое начальной ячейки, указанной в <see cref="SectionTableCell"/>.
        /// </remarks>
        /// <seealso cref="Text.Value"/>
        /// <seealso cref="Image.ImageSource"/>
        public bool IsEmpty
        {
            get
            {
                // A cell with only text, or only an image, counts as filled.
                return Text.IsEmpty && Image.IsEmpty;
            }
        }
        /// <summary>
        /// Получает значение, определяющее, должна ли ячейка быть пропущена, если она пуста и в эту строку не записывалась информация, 
        /// на основе которой строится отчет.
        /// </summary>
        public bool SkipIfLineIsEmpty { get; }

        /// <summary>
        /// Возвращает настройки текста для ячейки.
        /// </summary>
        public Text Text { get; }
        /// <summary>
        /// Возвращает настройки изображения для ячейки.
        /// </summary>
        public Image Image { get; }
    }
}
