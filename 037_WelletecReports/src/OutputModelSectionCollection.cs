using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Collections;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Представляет коллекцию разделов структуры выходного документа.
    /// </summary>
    public class OutputModelSectionCollection : ProtectedObservableCollection<OutputModelSection>
    {
        // Создает пустую коллекцию разделов структуры выходного документа.
        internal OutputModelSectionCollection(OutputModel outputModel)
        {
            OutputModel = outputModel ?? throw new ArgumentNullException(nameof(outputModel));
            OutputModel.StateChanged += OnOwnerStateChanged;
        }

        // Создает коллекцию разделов структуры выходного документа.
        internal OutputModelSectionCollection(List<DataModels.OutputModelSection> data, OutputModel outputModel)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            OutputModel = outputModel ?? throw new ArgumentNullException(nameof(outputModel));
            foreach (var item in data)
            {
                Add(new OutputModelSection(item, OutputModel));
            }
            OutputModel.StateChanged += OnOwnerStateChanged;
        }


        /// <summary>
        /// Возвращает структуру выходного документа, к которой относится данная коллекция разделов.
        /// </summary>
        public OutputModel OutputModel { get; }


        /// <summary>
        /// Добавляет раздел в коллекцию.
        /// </summary>
        /// <returns>Добавленный раздел.</returns>
        public OutputModelSection Add()
        {
            // No sections can be added once the layout is destroyed.
            if (OutputModel.State == StatefulElementState.Destroyed)
                throw new ElementDestroyedException();
            var item = new OutputModelSection(OutputModel);
            Add(item);
            OutputModel.SetState(StatefulElementState.Changed);
            return item;
        }

        /// <summary>
        /// Добавляет в коллекцию копию раздела структуры выходного документа.
        /// </summary>
        /// <param name="source">Копируемый раздел структуры выходного документа.</param>
        /// <returns>Копия раздела структуры выходного документа.</returns>
        public OutputModelSection AddCopy(OutputModelSection source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (OutputModel.State == StatefulElementState.Destroyed)
                throw new ElementDestroyedException();
            // The copy goes through stored data, so it shares no objects with the source section.
            var sourceDataModel = source.ToDataModel();
            var expression = sourceDataModel.Expression;
            var sectionsWithSameExpression = OutputModel.Sections.Where(i => i.Expression == expression);
            int suffix = 0;
            while (sectionsWithSameExpression.Any())
            {
                suffix++;
                expression = sourceDataModel.Expression + suffix.ToString();
            }
            sourceDataModel.Expression = expression;
            var newItem = new OutputModelSection(sourceDataModel, OutputModel);
            Add(newItem);
            OutputModel.SetState(StatefulElementState.Changed);
            return newItem;
        }

        /// <summary>
        /// Удаляет из коллекции указанный раздел структуры выходного документа.
        /// </summary>
        /// <param name="item">Раздел структуры выходного документа.</param>
        /// <returns>
        /// <c>true</c>, если <paramref name="item"/> успешно удален из коллекции.
        /// В противном случае метод возвращает значение <c>false</c>.
        /// Этот метод также возвращает значение <c>false</c>, если <paramref name="item"/> не найден
        /// в исходной коллекции.
        /// </returns>
        public new bool Remove(OutputModelSection item)
        {
            // A null item returns false without throwing, even when the layout is destroyed.
            if (item == null)
                return false;
            if (OutputModel.State == StatefulElementState.Destroyed)
                throw new ElementDestroyedException();
            // The layout is marked changed only when a section was actually removed.
            bool removed = base.Remove(item);
            if (removed)
            {
                OutputModel.SetState(StatefulElementState.Changed);
            }
            return removed;
        }

        /// <summary>
        /// Acts only on Destroyed. Handlers are dropped before clearing, so subscribers get no
        /// notice of the cleared items.
        /// </summary>
        private void OnOwnerStateChanged(object sender, EventArgs args)
        {
            if (OutputModel.State != StatefulElementState.Destroyed)
                return;
            Globals.ClearEventInvocations(this, nameof(CollectionChanged));
            base.Clear();
        }
    }
}
