using System;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Представляет параметры размножения строки выходного документа.
    /// </summary>
    public class OutputModelRowMultiplierSettings : StatefulElement
    {
        private string _AttributeName;
        private int _Value;
        private RowMultiplierValueType _ValueType;


        // Создает параметры размножения строки выходного документа.
        internal OutputModelRowMultiplierSettings(OutputModelSectionTableRow row)
        {
            Row = row ?? throw new ArgumentNullException(nameof(row));
            _ValueType = RowMultiplierValueType.Constant;
            _Value = 1;
            _AttributeName = string.Empty;
            Script = CreateScript(null);
        }

        // Создает параметры размножения строки выходного документа.
        internal OutputModelRowMultiplierSettings(DataModels.OutputModelRowMultiplierSettings data, OutputModelSectionTableRow row)
        {
            // The row is checked before the data, so a null row is reported even when data is also
            // null.
            Row = row ?? throw new ArgumentNullException(nameof(row));
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            _ValueType = data.ValueType;
            _Value = data.Value;
            _AttributeName = data.AttributeName;
            Script = CreateScript(data.Script);
        }


        /// <summary>
        /// Возвращает строку выходного документа, к которой относятся данные параметры размножения.
        /// </summary>
        public OutputModelSectionTableRow Row { get; }

        /// <summary>
        /// Возвращает или задает имя атрибута, из которого берется значение для размножения строки выходного
        /// документа. Значение берется только если <see cref="ValueType"/> установлен в <c>Attribute</c>
        /// </summary>
        public string AttributeName
        {
            get
            {
                return _AttributeName;
            }

            set
            {
                SetField(ref _AttributeName, value ?? string.Empty);
            }
        }

        /// <summary>
        /// Возвращает функцию, которая определяет количество экземпляров, в которые размножается строка выходного
        /// документа. Функция используется только если <see cref="ValueType"/> установлен в <c>Script</c>.
        /// </summary>
        public ScriptFunction Script { get; }

        /// <summary>
        /// Возвращает или задает значение для размножения строки выходного документа. Значение анализируется только
        /// если <see cref="ValueType"/> установлен в <c>Constant</c>. Если <see cref="Value"/> меньше 2,
        /// значение <see cref="Value"/> игнорируется и строка выводится один раз.
        /// </summary>
        public int Value
        {
            get
            {
                return _Value;
            }

            set
            {
                SetField(ref _Value, value);
            }
        }

        /// <summary>
        /// Возвращает или задает тип значения, используемого для размножения строки выходного документа.
        /// </summary>
        public RowMultiplierValueType ValueType
        {
            get
            {
                return _ValueType;
            }

            set
            {
                SetField(ref _ValueType, value);
            }
        }


        /// <summary>
        /// The script is saved with its system signature, though only its body is read back on
        /// load.
        /// </summary>
        internal DataModels.OutputModelRowMultiplierSettings ToDataModel()
        {
            return new DataModels.OutputModelRowMultiplierSettings
            {
                ValueType = ValueType,
                Value = Value,
                AttributeName = AttributeName,
                Script = Script.ToDataModel(),
            };
        }

        /// <summary>
        /// Normal clears the script's change mark. Changed is passed up to the row.
        /// </summary>
        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            switch (State)
            {
                case StatefulElementState.Normal:
                    Script.SetState(StatefulElementState.Normal);
                    return;
                case StatefulElementState.Changed:
                    Row?.SetState(StatefulElementState.Changed);
                    return;
            }
        }

        /// <summary>
        /// Destroying the settings also destroys their script.
        /// </summary>
        protected override void OnStateChangingOverride(StatefulElementState newState)
        {
            base.OnStateChangingOverride(newState);
            if (newState == StatefulElementState.Destroyed)
            {
                Script.SetState(StatefulElementState.Destroyed);
            }
        }

        /// <summary>
        /// The count script has the fixed signature int
        /// GetRowOutputCount(OutputModelSectionTableRow row, ProcessableObject obj), and only the
        /// stored body is kept.
        /// </summary>
        private ScriptFunction CreateScript(DataModels.ScriptFunction data)
        {
            var dataModel = new DataModels.ScriptFunction();
            dataModel.Name = "GetRowOutputCount";
            dataModel.ReturnType = "int";
            dataModel.Arguments.Add(new Tuple<string, string>("OutputModelSectionTableRow", "row"));
            dataModel.Arguments.Add(new Tuple<string, string>("ProcessableObject", "obj"));
            if (data != null)
                dataModel.Body = data.Body;
            dataModel.IsSystem = true;
            return new ScriptFunction(dataModel, this);
        }
    }
}
