using System;
using System.Linq;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Представляет раздел структуры выходного документа.
    /// </summary>
    public class OutputModelSection : StatefulElement
    {
        private string _Expression;
        private bool _IsUnbreakable = true;


        // Создает пустой раздел структуры выходного документа.
        internal OutputModelSection(OutputModel outputModel)
        {
            OutputModel = outputModel ?? throw new ArgumentNullException(nameof(outputModel));
            _Expression = string.Empty;
            _IsUnbreakable = false;
            MainTable = new OutputModelSectionTable(this);
            AfterChildrenTable = new OutputModelSectionTable(this);
            // The first row of the after-children table gets a constant multiplier of 0.
            var row = AfterChildrenTable.Rows.First();
            row.MultiplierSettings.ValueType = RowMultiplierValueType.Constant;
            row.MultiplierSettings.Value = 0;
        }

        // Создает раздел структуры выходного документа.
        internal OutputModelSection(DataModels.OutputModelSection data, OutputModel outputModel)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            OutputModel = outputModel ?? throw new ArgumentNullException(nameof(outputModel));
            _Expression = data.Expression;
            _IsUnbreakable = data.IsUnbreakable;
            MainTable = new OutputModelSectionTable(data.MainTable, this);
            AfterChildrenTable = new OutputModelSectionTable(data.AfterChildrenTable, this);
        }


        /// <summary>
        /// Возвращает или задает выражение, определяющее содержимое раздела выходного документа.
        /// </summary>
        public string Expression
        {
            get
            {
                return _Expression;
            }

            set
            {
                SetField(ref _Expression, value ?? string.Empty);
            }
        }

        /// <summary>
        /// Возвращает таблицу, которая выводится в выходной документ после обработки дочерних объектов.
        /// </summary>
        public OutputModelSectionTable AfterChildrenTable { get; }

        /// <summary>
        /// Возвращает таблицу, которая выводится в выходной документ до обработки дочерних объектов.
        /// </summary>
        public OutputModelSectionTable MainTable { get; }

        /// <summary>
        /// Возвращает структуру выходного документа, к которой относится данный раздел.
        /// </summary>
        public OutputModel OutputModel { get; }

        /// <summary>
        /// Возвращает или задает значение, которое указывает, должен ли раздел включаться в выходной документ целиком
        /// (<c>true</c>) или разделы разного отчетного уровня могут попадать на разные страницы выходного документа
        /// (<c>false</c>).
        /// </summary>
        public bool IsUnbreakable
        {
            get
            {
                return _IsUnbreakable;
            }

            set
            {
                SetField(ref _IsUnbreakable, value);
            }
        }


        internal DataModels.OutputModelSection ToDataModel()
        {
            return new DataModels.OutputModelSection
            {
                Expression = _Expression,
                IsUnbreakable = _IsUnbreakable,
                MainTable = MainTable.ToDataModel(),
                AfterChildrenTable = AfterChildrenTable.ToDataModel(),
            };
        }

        /// <summary>
        /// Normal cascades to both tables. Changed is passed up to the layout.
        /// </summary>
        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            switch (State)
            {
                case StatefulElementState.Normal:
                    MainTable.SetState(StatefulElementState.Normal);
                    AfterChildrenTable.SetState(StatefulElementState.Normal);
                    return;
                case StatefulElementState.Changed:
                    OutputModel?.SetState(StatefulElementState.Changed);
                    return;
            }
        }

        /// <summary>
        /// Destroying a section also marks its owning layout as destroyed.
        /// </summary>
        protected override void OnStateChangingOverride(StatefulElementState newState)
        {
            base.OnStateChangingOverride(newState);
            if (newState == StatefulElementState.Destroyed)
            {
                OutputModel?.SetState(StatefulElementState.Destroyed);
            }
        }
    }
}
