/*
 * Models one output document of a template: its id and name, a collection of sections, a set of
 * output area identifiers, numbering settings, and ten script hooks. The hooks run around filling
 * the data layer, processing and outputting objects, and filling report tables and their rows. A
 * model is built either empty or from a stored data model and converts back with ToDataModel,
 * which OutputModelCollection.AddCopy also uses to clone it. State flows both ways: Changed here
 * is pushed up to the template data, Normal is pushed down to the numerator, every section and
 * every hook, and destruction also marks the template data changed.
 */
using System;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Представляет структуру выходного документа.
    /// </summary>
    public class OutputModel : StatefulElement
    {
        /// <summary>
        /// Backing field for Name; both constructors and the setter replace null with an empty
        /// string, so it is never null.
        /// </summary>
        private string _Name;

        // Создает новый элемент структуры выходного документа.
        internal OutputModel(DocumentTemplateData templateData)
        {
            // Template data is checked first, so a null argument throws before any child is
            // created.
            TemplateData = templateData ?? throw new ArgumentNullException(nameof(templateData));
            // A new model always gets a fresh Guid, unlike the data constructor, which keeps the
            // stored one.
            Id = Guid.NewGuid();
            _Name = string.Empty;
            // The section collection, output area set and numerator all receive this instance as
            // owner. The section collection subscribes to this model's StateChanged and empties
            // itself once the model is destroyed, and the numerator forwards its Changed state
            // here.
            Sections = new OutputModelSectionCollection(this);
            OutputAreas = new IdentifiersSet(this);
            Numerator = new Numerator(this);
            // Passing null builds each hook with its fixed signature and no body taken from data,
            // so a fresh model has all ten hooks set rather than null; ToDataModel and
            // OnStateChangedOverride dereference them without checks.
            BeforeFillDataLayerScript = CreateBeforeFillDataLayerScript(null);
            AfterFillDataLayerScript = CreateAfterFillDataLayerScript(null);
            BeforeObjectProcessingScript = CreateBeforeObjectProcessingScript(null);
            AfterObjectProcessingScript = CreateAfterObjectProcessingScript(null);
            BeforeOutputObjectScript = CreateBeforeOutputObjectScript(null);
            AfterOutputObjectScript = CreateAfterOutputObjectScript(null);
            BeforeFillReportTableScript = CreateBeforeFillReportTableScript(null);
            AfterFillReportTableScript = CreateAfterFillReportTableScript(null);
            BeforeFillReportTableRowScript = CreateBeforeFillReportTableRowScript(null);
            AfterFillReportTableRowScript = CreateAfterFillReportTableRowScript(null);
        }

        // Создает новый элемент структуры выходного документа.
        internal OutputModel(DataModels.OutputModel data, DocumentTemplateData templateData)
        {
            // data is checked before templateData, so when both are null the exception names data.
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            TemplateData = templateData ?? throw new ArgumentNullException(nameof(templateData));
            // The stored Id is reused, so two models built from the same data share an Id;
            // OutputModelCollection.AddCopy swaps in a new Guid when that id already exists in the
            // template.
            Id = data.Id;
            // A missing stored name becomes an empty string.
            _Name = data.Name ?? string.Empty;
            // A null data.Sections or data.Numerator makes the child constructor throw
            // ArgumentNullException, so stored data must carry both.
            Sections = new OutputModelSectionCollection(data.Sections, this);
            OutputAreas = new IdentifiersSet(data.OutputAreas, this);
            Numerator = new Numerator(data.Numerator, this);
            // Only the body of each stored script is used; the factory rebuilds name, return type,
            // arguments and IsSystem, so any stored values for those are ignored. A null stored
            // script yields the same hook a new model gets.
            BeforeFillDataLayerScript = CreateBeforeFillDataLayerScript(data.BeforeFillDataLayerScript);
            AfterFillDataLayerScript = CreateAfterFillDataLayerScript(data.AfterFillDataLayerScript);
            BeforeObjectProcessingScript = CreateBeforeObjectProcessingScript(data.BeforeObjectProcessingScript);
            AfterObjectProcessingScript = CreateAfterObjectProcessingScript(data.AfterObjectProcessingScript);
            BeforeOutputObjectScript = CreateBeforeOutputObjectScript(data.BeforeOutputObjectScript);
            AfterOutputObjectScript = CreateAfterOutputObjectScript(data.AfterOutputObjectScript);
            BeforeFillReportTableScript = CreateBeforeFillReportTableScript(data.BeforeFillReportTableScript);
            AfterFillReportTableScript = CreateAfterFillReportTableScript(data.AfterFillReportTableScript);
            BeforeFillReportTableRowScript = CreateBeforeFillReportTableRowScript(data.BeforeFillReportTableRowScript);
            AfterFillReportTableRowScript = CreateAfterFillReportTableRowScript(data.AfterFillReportTableRowScript);
        }


        /// <summary>
        /// Возвращает идентификатор выходного документа.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Возвращает или задает имя выходного документа.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                // Assigning null stores an empty string.
                SetField(ref _Name, value ?? string.Empty);
            }
        }

        /// <summary>
        /// Возвращает коллекцию разделов выходного документа.
        /// </summary>
        public OutputModelSectionCollection Sections { get; }

        /// <summary>
        /// Возвращает коллекцию идентификаторов областей, для которых формируется выходной документ.
        /// </summary>
        public IdentifiersSet OutputAreas { get; }

        /// <summary>
        /// Возвращает данные шаблона документа, к которому относится данный выходной документ.
        /// </summary>
        public DocumentTemplateData TemplateData { get; }

        /// <summary>
        /// Возвращает параметры нумерации.
        /// </summary>
        public Numerator Numerator { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется в начале формирования слоя данных документа.
        /// </summary>
        public ScriptFunction BeforeFillDataLayerScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется после завершения формирования слоя данных документа.
        /// </summary>
        public ScriptFunction AfterFillDataLayerScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется перед обработкой объекта.
        /// </summary>
        public ScriptFunction BeforeObjectProcessingScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется после того, как будет обработан выходной документ.
        /// </summary>
        public ScriptFunction AfterObjectProcessingScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется перед выводом объекта в документ.
        /// </summary>
        public ScriptFunction BeforeOutputObjectScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется после вывода объекта в документ и создания элементов-потомков.
        /// </summary>
        public ScriptFunction AfterOutputObjectScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется перед формированием таблицы отчета.
        /// </summary>
        public ScriptFunction BeforeFillReportTableScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется после завершения формирования таблицы отчета.
        /// </summary>
        public ScriptFunction AfterFillReportTableScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется перед формированием строки таблицы отчета.
        /// </summary>
        public ScriptFunction BeforeFillReportTableRowScript { get; }

        /// <summary>
        /// Возвращает функцию, которая выполняется после завершения формирования строки таблицы отчета.
        /// </summary>
        public ScriptFunction AfterFillReportTableRowScript { get; }


        /// <summary>
        /// Produces a detached data snapshot: the id, name, numerator snapshot and ten hook
        /// snapshots are set in the initializer, then sections and output areas are appended.
        /// </summary>
        internal DataModels.OutputModel ToDataModel()
        {
            var dataModel = new DataModels.OutputModel
            {
                Id = Id,
                Name = _Name,
                Numerator = Numerator.ToDataModel(),
                BeforeFillDataLayerScript = BeforeFillDataLayerScript.ToDataModel(),
                AfterFillDataLayerScript = AfterFillDataLayerScript.ToDataModel(),
                BeforeObjectProcessingScript = BeforeObjectProcessingScript.ToDataModel(),
                AfterObjectProcessingScript = AfterObjectProcessingScript.ToDataModel(),
                BeforeOutputObjectScript = BeforeOutputObjectScript.ToDataModel(),
                AfterOutputObjectScript = AfterOutputObjectScript.ToDataModel(),
                BeforeFillReportTableScript = BeforeFillReportTableScript.ToDataModel(),
                AfterFillReportTableScript = AfterFillReportTableScript.ToDataModel(),
                BeforeFillReportTableRowScript = BeforeFillReportTableRowScript.ToDataModel(),
                AfterFillReportTableRowScript = AfterFillReportTableRowScript.ToDataModel(),
            };
            // Capacity is preset to the section count so the list does not grow while sections are
            // appended in index order. For example, three sections give Capacity 3 and entries 0,
            // 1 and 2 in the same order as Sections.
            dataModel.Sections.Capacity = Sections.Count;
            for (int i = 0; i < Sections.Count; i++)
            {
                dataModel.Sections.Add(Sections[i].ToDataModel());
            }
            // Output areas are copied in the set's enumeration order, with capacity preset the
            // same way.
            dataModel.OutputAreas.Capacity = OutputAreas.Count;
            foreach (var outputArea in OutputAreas)
            {
                dataModel.OutputAreas.Add(outputArea);
            }
            return dataModel;
        }

        /// <summary>
        /// The base reaction runs first, then the new state is passed to related elements.
        /// </summary>
        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            // Only Normal and Changed are handled; any other state, Destroyed included, falls
            // through with no action in this method.
            switch (State)
            {
                // Normal spreads downwards: the numerator, every section and all ten hooks are
                // reset, so setting a model back to Normal clears the Changed mark of everything
                // it owns. Each section in turn resets its own two tables.
                case StatefulElementState.Normal:
                    Numerator.SetState(StatefulElementState.Normal);
                    foreach (var section in Sections)
                    {
                        section.SetState(StatefulElementState.Normal);
                    }
                    BeforeFillDataLayerScript.SetState(StatefulElementState.Normal);
                    AfterFillDataLayerScript.SetState(StatefulElementState.Normal);
                    BeforeObjectProcessingScript.SetState(StatefulElementState.Normal);
                    AfterObjectProcessingScript.SetState(StatefulElementState.Normal);
                    BeforeOutputObjectScript.SetState(StatefulElementState.Normal);
                    AfterOutputObjectScript.SetState(StatefulElementState.Normal);
                    BeforeFillReportTableScript.SetState(StatefulElementState.Normal);
                    AfterFillReportTableScript.SetState(StatefulElementState.Normal);
                    BeforeFillReportTableRowScript.SetState(StatefulElementState.Normal);
                    AfterFillReportTableRowScript.SetState(StatefulElementState.Normal);
                    return;
                // Changed spreads upwards to the template data; a Changed state raised by the
                // numerator or a section reaches the template through this branch.
                case StatefulElementState.Changed:
                    TemplateData?.SetState(StatefulElementState.Changed);
                    return;
            }
        }

        /// <summary>
        /// Destroying a layout also marks the template data it belongs to as changed.
        /// </summary>
        protected override void OnStateChangingOverride(StatefulElementState newState)
        {
            // The base reaction runs before this class reacts to the requested state.
            base.OnStateChangingOverride(newState);
            // Tests the requested newState rather than State. OutputModelSection sets its model to
            // Destroyed when the section itself is destroyed, so destroying a section also reaches
            // this branch.
            if (newState == StatefulElementState.Destroyed)
            {
                TemplateData?.SetState(StatefulElementState.Changed);
            }
        }


        /// <summary>
        /// Each of the ten factories follows one pattern: a fresh data object with a fixed name,
        /// return type void and one argument given as a (type name, parameter name) tuple; the body
        /// copied from data when data is not null; IsSystem set; and a ScriptFunction owned by this
        /// model. For example, CreateBeforeFillDataLayerScript(null) yields BeforeFillDataLayer
        /// with argument (FillDataLayerEventArgs, args) and no body assigned.
        /// </summary>
        private ScriptFunction CreateBeforeFillDataLayerScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "BeforeFillDataLayer";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("FillDataLayerEventArgs", "args"));
            // Only the body survives from stored data; with null data the body keeps the new data
            // object's default.
            if (data != null)
                dataModel.Body = data.Body;
            // IsSystem is set on every hook, whether new or loaded.
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        /// <summary>
        /// Shares its argument type with the before hook; only the name differs.
        /// </summary>
        private ScriptFunction CreateAfterFillDataLayerScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "AfterFillDataLayer";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("FillDataLayerEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        /// <summary>
        /// Both object processing hooks take ObjectProcessingEventArgs.
        /// </summary>
        private ScriptFunction CreateBeforeObjectProcessingScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "BeforeObjectProcessing";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("ObjectProcessingEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        private ScriptFunction CreateAfterObjectProcessingScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "AfterObjectProcessing";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("ObjectProcessingEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        /// <summary>
        /// Both output object hooks take OutputObjectEventArgs.
        /// </summary>
        private ScriptFunction CreateBeforeOutputObjectScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "BeforeOutputObject";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("OutputObjectEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        private ScriptFunction CreateAfterOutputObjectScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "AfterOutputObject";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("OutputObjectEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        /// <summary>
        /// Unlike the other pairs, the report table hooks use separate argument types:
        /// BeforeFillReportTableEventArgs here and AfterFillReportTableEventArgs in the next
        /// factory.
        /// </summary>
        private ScriptFunction CreateBeforeFillReportTableScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "BeforeFillReportTable";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("BeforeFillReportTableEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        private ScriptFunction CreateAfterFillReportTableScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "AfterFillReportTable";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("AfterFillReportTableEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        /// <summary>
        /// Both row hooks take the same FillReportTableRowEventArgs type.
        /// </summary>
        private ScriptFunction CreateBeforeFillReportTableRowScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "BeforeFillReportTableRow";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("FillReportTableRowEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }

        private ScriptFunction CreateAfterFillReportTableRowScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "AfterFillReportTableRow";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("FillReportTableRowEventArgs", "args"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }
    }
}
