/*
 * Code-behind for the operating-system search page, which turns user input into search conditions
 * on the session's OS search model. Each input handler writes the new value into a SelectedData
 * element and then calls UpdateCriteria, which asks the shared SearchOS model to rebuild its
 * criteria and re-renders the page. The component subscribes to the model's
 * ConditionsUpdatedNotify event when it initializes and unsubscribes when disposed, so changes
 * made elsewhere also refresh this view.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.Console.Data;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Console.Components
{
    [Route("/console/computers/search/os")]
    public partial class SearchOS : ComponentPlus
    {
        ParamValue selected;
        /// <summary>
        /// Key of the condition most recently chosen through SelectCondition.
        /// </summary>
        string currentKey;
        private bool fixed_header = true;
        protected override void OnInitialized()
        {
            // The OS search is marked as loaded only after the host filter has loaded and an OS
            // search model exists; otherwise the flag is left as it was.
            if(session.area.manager.HostFilterLoaded)
            {
                if(!session.area.manager.SearchOSLoaded && session.area.searchModel?.SearchOS is not null)
                {
                    session.area.manager.SearchOSLoaded = true;
                }
            }
            if (session.area.searchModel?.SearchOS is not null)
            {
                session.area.searchModel.SearchOS.ConditionsUpdatedNotify += OnConditionsUpdatedNotify;            
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            // Unsubscribing only happens while the area is still running; a null session or area
            // counts as not running.
            if (session?.area?.IsRunning ?? false)
            {
                if (session.area.searchModel?.SearchOS is not null)
                {
                    session.area.searchModel.SearchOS.ConditionsUpdatedNotify -= OnConditionsUpdatedNotify;
                }

            }
        }
        private string GetMultiSelectionText(List<ParamValue> selectedValues)
        {
            // An empty list yields an empty string; three values yield "a, b, c".
            return string.Join(", ", selectedValues.Select(x => x.StringView)) ?? "";
        }

        private void SetNoFind(bool noFind)
        {
            session.area.searchModel?.SetNoFind(noFind);
        }


        public void SelectCondition(KeyValuePair<string, SelectedData> cond)
        {
            currentKey = cond.Key;
        }

        private async Task OnSelectValue(KeyValuePair<string, SelectedData> src, IEnumerable<ParamValue> selected)
        {
            // Clearing in place and then adding keeps the same SelectedValues instance, so
            // anything holding that instance sees the new selection.
            src.Value.SelectedValues.Clear();
            selected.ToList().ForEach(v => src.Value.SelectedValues.Add(v));
            src.Value.SelectedValues = src.Value.SelectedValues; 
            UpdateCriteria();
        }

        private async Task OnSelectValue(SelectedData data, ParamValue prm)
        {
            data.SelectedValue = prm;
            await InvokeAsync(() =>
            {
                int val;
                // Only OS-typed conditions also update the model's SearchedOS; other types just
                // store the selected value.
                if (data.T == typeof(OSEnum))
                {
                    if (session?.area?.searchModel is not null)
                    {

                        if (prm == null)
                        {
                            session.area.searchModel.SearchedOS = null;
                        }
                        else
                        {
                            // A null selection clears SearchedOS, but a value of 0 or a non-int
                            // value leaves SearchedOS unchanged, so selecting 0 does not reset an
                            // earlier choice.
                            if (prm.JustValue is int value && (val = value) != 0)
                            {
                                session.area.searchModel.SearchedOS = (OSEnum)val;
                            }
                        }
                    }
                }
            });

            UpdateCriteria();
        }

        /// <summary>
        /// Проверка значения поля на соответствие шаблону
        /// </summary>
        private string ValueValidate(string text, SelectedData data)
        {
            // The flag is reset first so that an earlier failed check does not persist after the
            // text is fixed or cleared.
            data.ValidationError = false;
            if (!text.Empty())
            {
                if (!data.RegexPattern.Empty())
                {
                    if (!Regex.IsMatch(text, data.RegexPattern))
                    {
                        data.ValidationError = true;
                        return "Несоответствие шаблону";
                    }
                }
            }
            // Empty text, or an element with no pattern, always passes; null means no validation
            // error.
            return null;
        }

        /// <summary>
        /// Обновление критерия поиска и информирование об этом
        /// </summary>
        private void UpdateCriteria()
        {
            session?.area?.searchModel?.SearchOS?.UpdateCriteria();
            Refresh();
        }

        private void TextParamChanged(string s, SelectedData element)
        {
            // Empty input deselects the condition and clears its text and error flag.
            element.IsSelected = !String.IsNullOrEmpty(s);
            if (element.IsSelected)
            {
                element.Text = s;
                // For nullable-int conditions the text is parsed with Convert.ToInt32, so "12"
                // becomes a ParamValue with value 12; non-numeric text makes Convert.ToInt32
                // throw.
                if (element.T == typeof(int?))
                    element.SelectedValue = new ParamValue(s, Convert.ToInt32(s), 0);
            }
            else
            {
                element.Text = String.Empty;
                element.ValidationError = false;
            }

            UpdateCriteria();
        }

        private void IntParamChanged(int? value, SelectedData element)
        {
            if (value is not null)
            {
                element.IsSelected = true;
                // For example, a value of 42 is stored as the text "42" and as a ParamValue
                // carrying 42.
                element.Text = value?.ToString() + "";
                element.SelectedValue = new ParamValue(element.Text, value ?? 0, 0);
            }
            else
            {
                element.IsSelected = false;
                element.Text = String.Empty;
                element.SelectedValue = null;
                element.ValidationError = false;
            }

            UpdateCriteria();
        }

        private void TextValueChanged(string s, SelectedData element)
        {
            element.IsSelected = !String.IsNullOrEmpty(s);
            if (element.IsSelected)
            {
                element.Text = s;
                if (!element.RegexPattern.Empty())
                {
                    // A pattern mismatch only sets the error flag; the criteria are still updated
                    // below with the invalid text.
                    element.ValidationError = !Regex.IsMatch(s, element.RegexPattern);
                }
            }
            else
            {
                element.Text = String.Empty;
                element.ValidationError = false;
            }

            UpdateCriteria();
        }

        /// <summary>
        /// Метод заполняет критерии поиска из набора переданных значений
        /// </summary>
        public void SelectValue(string Key)
        {
            // Получаем набор значений ставим в элемент
            if (session.area.searchModel.SearchOS.SearchParams.Data.TryGetValue(Key, out var data))
            {
                // The element is only marked selected; its existing SelectedValues are left as
                // they are.
                data.IsSelected = true;
                int cnt = data.SelectedValues.Count();
            }
            else
            {
                // A key missing from the search parameters is reported to the user rather than
                // thrown.
                Snackbar.Add($"НЕ найдено: {Key}", Severity.Error);
            }
        }

        #region Обработка уведомлений об изменении условия выборки

        /// <summary>
        /// Raised by the shared search model when its conditions change; the handler only
        /// re-renders this component.
        /// </summary>
        public void OnConditionsUpdatedNotify(object sender, EventArgs eArgs)
        {
            Refresh();
        }
        #endregion
    }
}
