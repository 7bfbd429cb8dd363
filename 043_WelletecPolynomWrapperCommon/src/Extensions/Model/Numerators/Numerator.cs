/*
 * Produces numbers from a text template and a persistent counter. The template mixes literal text
 * with bracketed date tokens and counter tokens, and its shape is checked whenever NumberTemplate
 * is set. The counter lives in a sequence fetched once from the registry by this object's Id.
 * GenerateNewNumberAndUpdateCounter lifts the counter to the start number when needed, takes the
 * next sequence value and expands the template. Data-member changes are re-raised as
 * property-changed notifications.
 */
using System;
using System.Text.RegularExpressions;

using Welletec.Polynom.Engine.Sequences.Interfaces;

using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;

#nullable enable

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators
{
    public class Numerator : ModelObject, INumerator
    {
        private readonly ICommonModelRegistry _registry;

        /// <summary>
        /// Accepts any text without square brackets, plus the tokens [dd.mm.yyyy], [dd], [yy],
        /// [yyyy], [mm] and [counter:dN], where N is one or more digits, in any letter case. Any
        /// other bracket content makes the whole template fail.
        /// </summary>
        private static readonly Regex TemplateRegex = new(@"^([^\[\]]|\[(dd\.mm\.yyyy|dd|yy|yyyy|mm|counter:d(\d+))\])*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public Numerator(INumeratorData data, Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager subscriptionsManager, ICommonModelRegistry registry) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        private ISequence? _currentSequence;
        /// <summary>
        /// Resolved from the registry on first use and cached for the life of this object.
        /// </summary>
        private ISequence CurrentSequence => _currentSequence ??= _registry.GetSequence(Id);        
        public new INumeratorData Data => (INumeratorData)base.Data;

        /// <summary>
        /// A new owner object is built through the factory on each access.
        /// </summary>
        public INumeratorOwner? Owner => (INumeratorOwner?)_registry.ModelObjectsFactory.Create(Data.NumeratorOwner);

        public ulong Counter
        {
            get { return CurrentSequence.Value; }
            // Writes go straight to the sequence, and then Counter's change is announced.
            private set
            {
                CurrentSequence.Value = value;
                OnPropertyChanged(nameof(Counter));
            }
        }

        public ulong CounterStartNumber
        {
            get { return (ulong)Data.CounterStartNumber; }
            set { Data.CounterStartNumber = (long)value; }
        }

        public string? NumberTemplate
        {
            get { return Data.NumberTemplate; }
            set
            {
                // The template is validated before it is stored, so a rejected value leaves the
                // old template in place.
                CheckNumberTemplate(value!);
                Data.NumberTemplate = value;
            }
        }

        private void CheckNumberTemplate(string value)
        {
            if(!TemplateRegex.IsMatch(value))
            {
                throw new NumeratorException(StringResources.IncorrectNumeratorFormat);
            }
        }

        public string GenerateNewNumberAndUpdateCounter(DateTime dateOfCreation)
        {
            try
            {
                // Lifts the sequence to the configured start number when it lags behind.
                if(Counter < CounterStartNumber)
                {
                    Counter = CounterStartNumber;
                }
                return GenerateNewNumber(dateOfCreation, NumberTemplate ?? string.Empty, CurrentSequence.GetNextValue());
            }
            catch
            {
                // Any failure, including a NumeratorException from the expansion, is rethrown as
                // one NumeratorException with the template-format message.
                throw new NumeratorException(StringResources.IncorrectNumeratorTemplateFormat);
            }
        }

        /// <summary>
        /// Example: template "INV-[yy][mm]-[counter:d5]" with 5 March 2024 and currentNumber 42
        /// gives "INV-2403-00042". The template is not validated here.
        /// </summary>
        public string GenerateNewNumber(DateTime dateOfCreation, string template, ulong currentNumber)
        {
            //год
            string itemValue = dateOfCreation.Year.ToString().PadLeft(4, '0');
            // Date tokens are replaced case-insensitively, matching the template check.
            template = template.Replace("[yyyy]", itemValue, StringComparison.OrdinalIgnoreCase);
            //последние 2 цифры года
            string tempYear = itemValue[2..];
            template = template.Replace("[yy]", tempYear, StringComparison.OrdinalIgnoreCase);
            //месяц
            string tempMonth = dateOfCreation.Month.ToString().PadLeft(2, '0');
            template = template.Replace("[mm]", tempMonth, StringComparison.OrdinalIgnoreCase);
            //день
            string tempDay = dateOfCreation.Day.ToString().PadLeft(2, '0');
            template = template.Replace("[dd]", tempDay, StringComparison.OrdinalIgnoreCase);
            //день.месяц.год
            string tempDayMonthYear = string.Format("{0}.{1}.{2}", tempDay, tempMonth, itemValue);
            template = template.Replace("[dd.mm.yyyy]", tempDayMonthYear, StringComparison.OrdinalIgnoreCase);
            //счетчик заданного числа разрядов
            if(template.Contains("[counter:d", StringComparison.OrdinalIgnoreCase))
            {
                // Only the first counter token is expanded; endIndex ends up as the count of
                // digits between the d and the closing bracket.
                int startIndex = template.IndexOf("[counter:d", StringComparison.InvariantCultureIgnoreCase);
                string buffer = template[(startIndex + "[counter:d".Length)..];
                int endIndex = buffer.IndexOf("]", StringComparison.InvariantCultureIgnoreCase);
                int digitsCount;
                if(int.TryParse(buffer[..endIndex], out digitsCount))
                {
                    string counter = currentNumber.ToString();
                    // PadLeft never truncates, so 123456 with d3 stays 123456.
                    counter = counter.PadLeft(digitsCount, '0');
                    // Covers the prefix, the digits and the closing bracket, for example 12
                    // characters for [counter:d3].
                    int removeLength = "[counter:d".Length + endIndex + 1;
                    template = template.Remove(startIndex, removeLength); 
                    template = template.Insert(startIndex, counter);
                }
                else
                {
                    throw new NumeratorException(StringResources.IncorrectNumeratorFormat);
                }
            }
            return template;
        }

        public void ResetCounter()
        {
            // Returns the sequence to the start number and raises Counter's change notification.
            Counter = CounterStartNumber;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // Only these two member names are re-raised; the base handling deals with everything
            // else.
            switch(memberName)
            {
                case nameof(CounterStartNumber):
                    OnPropertyChanged(nameof(CounterStartNumber));
                    break;
                case nameof(NumberTemplate):
                    OnPropertyChanged(nameof(NumberTemplate));
                    break;
            }
        }      

        /// <summary>
        /// Read from the data object, and the cast throws if that object does not implement
        /// IAbleToHaveIdData.
        /// </summary>
        public Guid Id => ((IAbleToHaveIdData)Data).Id;
    }

    /// <summary>
    /// Thrown for rejected templates and for any failure while generating a number.
    /// </summary>
    public class NumeratorException : WrappersException
    {
        public NumeratorException(string message, params object[] args) : base(message, args)
        {

        }
    }

}
