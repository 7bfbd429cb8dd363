using Welletec.GARVANEX.Common;
using System.Linq;
using MudBlazor;
using Welletec.GARVANEX.Console.ConsoleCommon;
using DayOfWeek = System.DayOfWeek;
using System.Numerics;


namespace Welletec.GARVANEX.Console.Data
{    
    // Параметр ввода данных
    public class ParamValue
    {    
        /// <summary>
        /// This display text marks a choice of "no value". Condition builders compare StringView
        /// against it.
        /// </summary>
        public static readonly string EmptyParamValue = "Не задан";

        /// <summary>
        /// Индекс перечисления
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Истинное значение перечисления
        /// </summary>
        public object? JustValue { get; set; }

        /// <summary>
        /// Отображаемый текст перечисления  
        /// </summary>
        public string StringView { get; set; } = "";

        /// <summary>
        /// Способ получения строкового представления
        /// </summary>
        public Func<ParamValue, string> converter = p => p?.StringView!;

        public ParamValue() { }

        public ParamValue(string text, int index = 0)
        {
            StringView = text;
            JustValue = text;
            Index = index;
        }

        public ParamValue(string text, object value, int index = 0)
        {
            StringView = text;
            JustValue = value;
            Index = index;
        }

        /// <summary>
        /// Equality and hash use only StringView. Two values with the same text but different
        /// JustValue or Index count as one entry in the SelectedValues set.
        /// </summary>
        public override bool Equals(object? o) => (o as ParamValue)?.StringView == StringView;
        
        public override int GetHashCode() => StringView?.GetHashCode() ?? 0;

        public override string ToString() => StringView; 
    }

    /// <summary>
    /// Данные для отображения
    /// </summary>
    public class SelectedData
    {
        /// <summary>
        /// Внешнее событие, по которому происходит вызов
        /// обработчика изменения выбранного элемента
        /// </summary>
        public event EventHandler? SelectorNotify;

        /// <summary>
        /// Выбранные элементы
        /// </summary>
        private ParamValue? selectedValue = null;

        /// <summary>
        /// Значения выбраны из списка?      
        /// </summary>
        public bool IsSelected { get => isSelected;  set { isSelected = value; SelectorNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.SELECT, isSelected)); } }

        /// <summary>
        /// Признак фильтра
        /// </summary>
        public bool FilterOn { get; set; } = false;

        /// <summary>
        /// Что показывается в поле выбора, когда значения не выбраны.
        /// Это подсказка для пользователя
        /// </summary>
        public string Tooltip { get; set; } = string.Empty;

        /// <summary>
        /// Признак множественного ввода
        /// </summary>
        public bool MultiSelect { get; private set; } = false;

        /// <summary>
        /// Отображаемый текст
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Маска отображаемого текста
        /// </summary>
        public IMask? Mask { get; set; }

        /// <summary>
        /// Регулярное выражение проверки
        /// текстового значения, если поле доступного ввода
        /// </summary>
        public string RegexPattern { get; set; } = string.Empty;

        /// <summary>
        /// Текст, отображаемый при совпадении с регулярным выражением
        /// </summary>
        public string PatternMatchMessage { get; set; } = string.Empty;

        /// <summary>
        /// Текст, отображаемый при не совпадении с регулярным выражением
        /// </summary>
        public string PatternNoMatchMessage { get; set; } = string.Empty;
        

        /// <summary>
        /// Ошибка валидации
        /// </summary>
        public Boolean ValidationError { get; set; } = false;

        /// <summary>
        /// Минимальное значение для числового типа
        /// </summary>
        public int MinValue { get; set; } = 0;

        /// <summary>
        /// Максимальное значение для числового типа
        /// </summary>
        public int MaxValue { get; set; } = int.MaxValue;
        
        /// <summary>
        /// Выбранные значения
        /// </summary>
        private HashSet<ParamValue> selectedValues = new HashSet<ParamValue>();

        /// <summary>
        /// Выбор из предлагаемого списка?
        /// </summary>
        public bool SelectInList { get; set; } = false;

        /// <summary>
        /// Преобразовывать ли первый символ в нижний регистр
        /// </summary>
        public bool IsLowerFirstLetter { get; set; } = false;

        /// <summary>
        /// К какому классу принадлежат данные
        /// </summary>
        public Type T { get; set; }
        
        /// <summary>
        /// Предлагаемые значения для выбора
        /// </summary>
        public List<ParamValue> Items { get; set; }

        private bool isSelected = false;

        public SelectedData(Type? t, bool selectInList = false, bool noMultiSelect = false)
        {
            this.Items = new List<ParamValue>();

            T = t;
           
            if (T.IsEnum)
            {
                int i = 0;
                // Multiple selection is offered only for enums with more than two members, unless
                // it is disabled. A two-member enum gives a single choice from a list, and a
                // one-member enum gives no list.
                MultiSelect = Enum.GetValues(T).Length > 2 && !noMultiSelect;              
                // Each enum value is read as an int. Index is its position in Enum.GetValues
                // order, and JustValue is the numeric value.
                foreach (int enumItem in Enum.GetValues(T))
                {
                    // The name is parsed back into an Enum instance so that ToName can be called
                    // on it.
                    var enumValue = (Enum)Enum.Parse(T, Enum.GetName(T, enumItem)!);
                    string value = enumValue.ToName();
                    Items.Add(new ParamValue
                    {
                        Index = i,
                        JustValue = enumItem,
                        // При необходимости первая буква преобразуется в маленькую
                        StringView = IsLowerFirstLetter ? value.Substring(0, 1).ToLower() + value.Substring(1) : value
                    });
                    i++;
                }
                SelectInList = Enum.GetValues(T).Length > 1;
            }
            else
            {
                SelectInList = selectInList;
                MultiSelect = !noMultiSelect;
            }
            IsSelected = false;
        }

        public SelectedData(string value, int selIndex)
        {
            IsSelected = false;
            this.Items = new List<ParamValue>();   
            SelectInList = true;
            T = typeof(string);
        }

        /// <summary>
        /// Пустые данные
        /// </summary>
        public SelectedData()
        {
            IsSelected = false;
            SelectInList = true;
            MultiSelect = true;
            this.Items = new List<ParamValue>();
            T = typeof(string);
        }

        /// <summary>
        /// Установка маски
        /// </summary>
        /// <param name="pattern"></param>
        public void SetMask(string pattern)
        {
            // An empty pattern removes the mask so the field takes free input.
            if (!pattern.Empty())
            {                
               Mask = new RegexMask(pattern);
            }
            else
            {
                Mask = null;
            }
        }

        /// <summary>
        /// Установка диапазона
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public void SetRange(int minValue, int maxValue)
        {
            this.MinValue = minValue;
            this.MaxValue = maxValue;                          
        }

        /// <summary>
        /// Установка шаблона с сообщениями о совпадении/не совпадении
        /// </summary>
        /// <param name="pattern"></param>
        public void SetPattern(string pattern, string noMatchMessage, string matchMessage)
        {
            this.RegexPattern = pattern;
            this.PatternNoMatchMessage = noMatchMessage;
            this.PatternMatchMessage = matchMessage;                
        }

        public HashSet<ParamValue> SelectedValues
        {
            get { return this.selectedValues; }
            set 
            { 
                // Text and ListText are rebuilt only when a whole set is assigned. Adding to or
                // removing from the returned set in place leaves them stale.
                this.selectedValues = value ;
                Text = string.Empty;
                ListText = string.Empty;
                if (selectedValues == null)
                    IsSelected = false;
                else if (selectedValues.Count() == 0)
                    IsSelected = false;
                else
                {
                    // Setting IsSelected raises SelectorNotify before Text and ListText are filled
                    // in. At that moment handlers see both as empty.
                    IsSelected = true;
                    this.Text = $"{string.Join(", ", SelectedValues.Select(x => x.StringView))}";
                    // Each value is quoted and its single quotes are doubled for an SQL list. For
                    // O'Neil and A this gives 'O''Neil', 'A', and Text gives O'Neil, A.
                    this.ListText = $"{string.Join(", ", SelectedValues.Select(x => "'" + x.StringView?.Replace("'", "''") + "'"))}";
                }
            }
        }

        /// <summary>
        /// This property is independent of SelectedValues. Setting one does not clear the other,
        /// but both overwrite Text.
        /// </summary>
        public ParamValue? SelectedValue
        {
            get { return this.selectedValue; }
            set 
            {
                selectedValue = value;
                Text = string.Empty;
                if (selectedValue == null)
                    IsSelected = false;                
                else
                {
                    // The event fires here, before Text takes the new value.
                    IsSelected = true;
                    this.Text = $"{selectedValue.StringView}";
                }                
            } 
        }

        public string? ListText { get; set; }

        /// <summary>
        /// Представление условия выборки для нескольких значений
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="fullMatch"></param>
        /// <returns></returns>
        public string GetItemsCondition(string fieldName, bool fullMatch = true)
        {
            string retVal = "";

            // With nothing selected the result is an empty string without parentheses. Otherwise
            // the OR terms are wrapped so they combine safely with other conditions joined by AND.
            if (this.SelectedValues.Count() > 0)
            {
                foreach (var itm in this.SelectedValues)
                {
                    retVal += string.IsNullOrEmpty(retVal) ? "" : " OR ";
                    var escaped = itm.StringView?.Replace("'", "''");
                    if (fullMatch)
                    {                        
                        // The EmptyParamValue marker becomes a null-or-empty test instead of a
                        // pattern. For the marker and ab on field f this gives (coalesce(f,'') =
                        // '' OR f ILIKE 'ab'). ILIKE matches without regard to case.
                        retVal += itm.StringView == ParamValue.EmptyParamValue ? $"coalesce({fieldName},'') = ''" : $"{fieldName} ILIKE '{escaped}'";
                    }
                    else
                    {
                        if (itm.StringView == ParamValue.EmptyParamValue)
                            retVal += $"coalesce({fieldName},'') = ''";
                        else
                            retVal += $"{fieldName} ILIKE '%{escaped}%'";
                        
                    }
                }
                return $"({retVal})";
            }
            return retVal;            
        }

        /// <summary>
        /// Представление условия выборки для нескольких значений
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public string GetItemsJustValueCondition(string fieldName)
        {
            string retVal = "";

            if (this.SelectedValues.Count() > 0)
            {
                foreach (var itm in this.SelectedValues)
                {
                    retVal += string.IsNullOrEmpty(retVal) ? "" : " OR ";
                    // JustValue is written through its string form without quotes. Values 1 and 3
                    // give (f = 1 OR f = 3).
                    retVal += $"{fieldName} = {itm.JustValue}";                    
                }
                return $"({retVal})";
            }
            return retVal;
        }

        public override string ToString()
        {
            // Text is shown only while something is selected.
            if (IsSelected)
                return Text;        
            else
                return string.Empty;
        }

        public void Clear()
        {
            // Only the offered items are removed. The selection and Text stay as they were.
            Items.Clear();
        }        
    }
}
