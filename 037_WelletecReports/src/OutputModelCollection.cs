using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Collections;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Представляет коллекцию структур выходных документов.
    /// </summary>
    public class OutputModelCollection : ProtectedObservableCollection<OutputModel>
    {
        // Создает пустую коллекцию структур выходных документов.
        internal OutputModelCollection(DocumentTemplateData templateData)
        {
            TemplateData = templateData ?? throw new ArgumentNullException(nameof(templateData));
            TemplateData.StateChanged += OnOwnerStateChanged;
        }

        // Создает коллекцию структур выходных документов.
        internal OutputModelCollection(List<DataModels.OutputModel> data, DocumentTemplateData templateData)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            TemplateData = templateData ?? throw new ArgumentNullException(nameof(templateData));
            foreach (var item in data)
            {
                // Items built from stored data keep their stored ids.
                Add(new OutputModel(item, TemplateData));
            }
            TemplateData.StateChanged += OnOwnerStateChanged;
        }


        /// <summary>
        /// Возвращает данные шаблона, к которому относится данная коллекция структур выходного документа.
        /// </summary>
        public DocumentTemplateData TemplateData { get; }

        /// <summary>
        /// Возвращает структуру выходного документа с указанным идентификатором.
        /// </summary>
        public OutputModel this[Guid id]
        {
            get
            {
                // Returns null when no layout has the id. If several share it, the first one wins.
                return this.FirstOrDefault(item => item.Id == id);
            }
        }


        /// <summary>
        /// Добавляет структуру выходного документа в коллекцию.
        /// </summary>
        /// <returns>Добавленная структура выходного документа.</returns>
        public OutputModel Add()
        {
            // No layouts can be added once the template is destroyed.
            if (TemplateData.State == StatefulElementState.Destroyed)
                throw new ElementDestroyedException();
            var item = new OutputModel(TemplateData);
            Add(item);
            TemplateData.SetState(StatefulElementState.Changed);
            return item;
        }

        /// <summary>
        /// Добавляет в коллекцию копию структуры выходного документа.
        /// </summary>
        /// <param name="source">Копируемая структура выходного документа.</param>
        /// <returns>Копия структуры выходного документа.</returns>
        public OutputModel AddCopy(OutputModel source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (TemplateData.State == StatefulElementState.Destroyed)
                throw new ElementDestroyedException();
            // The copy goes through stored data, so it shares no objects with the source. It keeps
            // the source id unless that id is already in use, and then it gets a new one.
            var sourceDataModel = source.ToDataModel();
            if (TemplateData.OutputModels.Contains(sourceDataModel.Id))
                sourceDataModel.Id = Guid.NewGuid();
            var newItem = new OutputModel(sourceDataModel, TemplateData);
            Add(newItem);
            TemplateData.SetState(StatefulElementState.Changed);
            return newItem;
        }

        /// <summary>
        /// Определяет, содержит ли коллекция структуру выходного документа с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор выходного документа.</param>
        /// <returns><c>true</c>, если коллекция содержит указанный элемент; в противном случае — <c>false</c>.</returns>
        public bool Contains(Guid id)
        {
            return this.FirstOrDefault(item => item.Id == id) != null;
        }

        /// <summary>
        /// Удаляет из коллекции указанную структуру выходного документа.
        /// </summary>
        /// <param name="item">Структура выходного документа.</param>
        /// <returns>
        /// <c>true</c>, если <paramref name="item"/> успешно удален из коллекции.
        /// В противном случае метод возвращает значение <c>false</c>.
        /// Этот метод также возвращает значение <c>false</c>, если <paramref name="item"/> не найден
        /// в исходной коллекции.
        /// </returns>
        public new bool Remove(OutputModel item)
        {
            // A null item returns false without throwing, even when the template is destroyed.
            if (item == null)
                return false;
            if (TemplateData.State == StatefulElementState.Destroyed)
                throw new ElementDestroyedException();
            // The template is marked changed only when an item was actually removed.
            bool removed = base.Remove(item);
            if (removed)
            {
                TemplateData.SetState(StatefulElementState.Changed);
            }
            return removed;
        }

        /// <summary>
        /// Runs on every template state change but acts only on Destroyed. CollectionChanged
        /// handlers are dropped first, so clearing the items notifies no one.
        /// </summary>
        private void OnOwnerStateChanged(object sender, EventArgs args)
        {
            if (TemplateData.State != StatefulElementState.Destroyed)
                return;
            Globals.ClearEventInvocations(this, nameof(CollectionChanged));
            base.Clear();
        }
    }
}
