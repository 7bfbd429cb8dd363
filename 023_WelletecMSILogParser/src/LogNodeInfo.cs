using System.Text;
using System.Text.RegularExpressions;

namespace Welletec.MSILogParser
{
    /// <summary>
    /// Информация о записи 
    /// </summary>
    internal class LogNodeInfo
    {
        /// <summary>
        /// Строка в исходном файле
        /// </summary>
        public int LineNumber { get; set; } = -1 ;
        /// <summary>
        /// Строка в исходном файле MSI-журнала, после которой начинаются записи для текущего выполняемого действия. Заполняется только для записей 'Завершение действия' 
        /// </summary>
        public int DoingActionsLine { get; set; } = -1;

        /// <summary>
        /// Позиция в спиcке записей журналов, соответствующая записи начала выполнения действия. Заполняется только для записей 'Завершение действия'
        /// </summary>
        public int DoingActionsLineInLogs { get; set; } = -1;

        /// <summary>
        /// Приизнак критической записи
        /// </summary>
        public bool IsCritical { get; set; } = false;

        /// <summary>
        /// Ключевое слово записи
        /// </summary>
        public string LogKey { get; set; } = string.Empty;

        /// <summary>
        /// Код записи
        /// </summary>
        public string SubKey { get; set; } = string.Empty;

        /// <summary>
        /// Описание кода
        /// </summary>
        public string SubKeyDescription { get; set; } = string.Empty;

        /// <summary>
        /// Значения записи
        /// </summary>
        public List<string> Values { get; set; } = new List<string>();

        /// <summary>
        /// Регулярное выражение для контроля вставки значений в описания кода ошибок
        /// </summary>
        private Regex _regex = new Regex(@"\{\d\}");

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="logKey"> Ключевое слово записи </param>
        public LogNodeInfo(string logKey)
        {
            LogKey = logKey;
        }


        /// <summary>
        /// Предоставляет удовлетворительное строковое представление объекта типа 
        /// </summary>
        /// <returns> Информация о записи </returns>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // LineNumber is a zero-based index into the split log text, so +1 shows the one-based
            // line. The default of -1 shows as 0.
            result.Append($"N: {LineNumber + 1}: ");
            result.Append($"LogKey: {LogKey}\n");

            // Keys without a case here, such as "Действие закончено", print only the header line.
            switch (LogKey)
            {
                case "Note":
                    {
                        // Shows the message code, then its description with the entry's values
                        // inserted.
                        var description = InsertValue();
                        result.Append($"\tSubKey: ({SubKey}) {description} ");
                        break;
                    }
                case "PROPERTY CHANGE":
                    {
                        result.Append($"\tSubKey: ({SubKey}): ");
                        if ( Values.Count == 1) 
                            result.Append($"Значение: '{Values[0]}'");
                        if (Values.Count == 2)
                            result.Append($"Значение: '{Values[0]}' -> '{Values[1]}'");                        
                        break;
                    }
                case "Doing action":
                    {

                        if (Values.Count > 0)
                            result.Append($"\tВыполняемое действие: '{Values[0]}'");
                        break;
                    }
                case "EIC Error":
                    {
                        result.Append($"\t{SubKey}");
                        break;
                    }
                // When ':' is trimmed from a matched "EIC Error :", the space before it stays in
                // LogKey, so that spelling needs its own case.
                case "EIC Error ":
                    {
                        result.Append($"\t{SubKey}");
                        break;
                    }
                case "MSI_LUA":
                    {
                        if (Values.Count > 0)
                            result.Append($"\t'{Values[0]}'");
                        break;
                    }
                case "Продукт":
                    {
                        foreach (var item in Values)
                            result.Append($"\t'{item}'");
                        break;
                    }
                case "Product":
                    {
                        foreach (var item in Values)
                            result.Append($"\t'{item}'");
                        break;
                    }
                case "Описание проблемы":
                    {
                        foreach (var item in Values)
                            result.Append($"\t'{item}'");
                        break;
                    }
                case "Завершение действия":
                case "Action ended":
                    {
                        // One value means ParseActionEnded stored only the return code. If a
                        // prefix value was stored before it, or the line was not split, the raw
                        // values are printed instead.
                        if (Values.Count == 1)
                        {
                            result.Append($"\tЗавершенное действие: '{SubKey}'\n");
                            result.Append($"\tКод возврата: '{Values[0]}'\n");
                            // DoingActionsLine stays -1 when no earlier "Doing action" with this
                            // name was seen, and then it prints as 0.
                            result.Append($"\tParent line: '{DoingActionsLine + 1}'"); 
                        }
                        else
                            foreach (var item in Values)
                                result.Append($"\t'{item}'");
                        break;
                    }
                case "MainEngineThread":
                    {
                        foreach (var item in Values)
                            result.Append($"\t'{item}'");
                        break;
                    }
            }

            return result.ToString();
        }

        /// <summary>
        /// Вставляет значения записи в описания кода записи
        /// </summary>
        /// <returns> Описание кода записи со вставленными значениями</returns>
        private string InsertValue()
        {
            StringBuilder result = new StringBuilder();
            // The pattern takes only a single digit in braces, so "{10}" is never matched and
            // stays in the text unchanged.
            MatchCollection descrPositions = _regex.Matches(SubKeyDescription);
            int descrLength = 0;
            int lengthOfDeliveredString = 0;

            for(int i = 0; i < descrPositions.Count; i++)
            {
                // lengthOfDeliveredString counts how many characters of SubKeyDescription have
                // been consumed so far, so descrLength is the plain text between the previous
                // placeholder and this one.
                descrLength = descrPositions[i].Index - lengthOfDeliveredString;
                int index = -1;

                if (int.TryParse(descrPositions[i].Value.Trim(new char[] { '{', '}' }), out index))
                {
                    result.Append(SubKeyDescription.Substring(lengthOfDeliveredString, descrLength));

                    // A placeholder with no matching value is dropped and the text around it is
                    // kept. For example, "Ключ [{0}]. Ошибка [{1}]." with Values ["A"] gives "Ключ
                    // [A]. Ошибка []."
                    if (Values.Count > index)
                        result.Append(Values[index]);
                }
                lengthOfDeliveredString += descrLength + descrPositions[i].Length;
            }

            // This is the text after the last placeholder, or the whole description when there is
            // none.
            var upToTheEnd = SubKeyDescription.Substring(lengthOfDeliveredString);
            result.Append(upToTheEnd);

            return result.ToString();
        }


    }
}
