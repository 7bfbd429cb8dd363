/*
 * Builds, from the current comparison type of a comparing condition definition, the list of
 * comparison operations and the options they may take. All work happens in the constructor:
 * FillComparisonOperations reads the type once, a per-type filler adds options first and then
 * operations, and BindOperationsAndOptions attaches to each operation the options whose values
 * match its FullOptions flags. Only the operations list is public, so options are reached through
 * the operations that carry them.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search
{
    public class ComparingConditionDefinitionMetadata : IComparingConditionDefinitionMetadata
    {
        /// <summary>
        /// Empty for None and Table; otherwise holds the operations in the order the filler added
        /// them.
        /// </summary>
        public IList<ComparisonOperation> ComparisonOperations { get; } =
            new List<ComparisonOperation>();

        /// <summary>
        /// Private and used only as the lookup table during binding; only TextBased and Numeric add
        /// entries to it.
        /// </summary>
        IList<ComparisonOption> ComparisonOptions { get; } =
            new List<ComparisonOption>();

        private readonly IComparingConditionDefinition _comparingConditionDefinition;

        public ComparingConditionDefinitionMetadata(IComparingConditionDefinition comparingConditionDefinition)
        {
            _comparingConditionDefinition = comparingConditionDefinition;
            // The type is read once here, so a later change of the definition's type needs a new
            // metadata object.
            FillComparisonOperations();
        }

        private void FillComparisonOperations()
        {
            switch (_comparingConditionDefinition.CurrentType)
            {
                // None and Table return before binding, leaving both lists empty.
                case PropertyDefinitionMixedComparisonType.None:
                    return;
                case PropertyDefinitionMixedComparisonType.Binary:
                    FillForBinary();
                    break;
                case PropertyDefinitionMixedComparisonType.BooleanBased:
                    FillForBooleanBased();
                    break;
                case PropertyDefinitionMixedComparisonType.Color:
                    FillForColor();
                    break;
                case PropertyDefinitionMixedComparisonType.DateTime:
                    FillForDateTime();
                    break;
                case PropertyDefinitionMixedComparisonType.TextBased:
                    FillForTextBased();
                    break;
                case PropertyDefinitionMixedComparisonType.Image:
                    FillForImage();
                    break;
                case PropertyDefinitionMixedComparisonType.Numeric:
                    FillForNumeric();
                    break;
                case PropertyDefinitionMixedComparisonType.Optical:
                    FillForOptical();
                    break;
                case PropertyDefinitionMixedComparisonType.Guid:
                    FillForGuid();
                    break;
                case PropertyDefinitionMixedComparisonType.Table:
                    return;
                default:
                    // Any type value not listed here throws instead of producing empty metadata.
                    throw new ArgumentOutOfRangeException();
            }
            // Runs only after the filler, because binding looks options up in the list the filler
            // has just filled.
            BindOperationsAndOptions();
        }

        private void BindOperationsAndOptions()
        {
            foreach (var comparisonOperation in ComparisonOperations)
            {
                // Each int yielded by Flags() for the operation's FullOptions is matched against
                // option values.
                foreach (int flag in comparisonOperation.FullOptions.Flags())
                {
                    // A flag without an option of that value is skipped; if two options shared a
                    // value, the first one added would win.
                    var comparisonOption =
                        ComparisonOptions.FirstOrDefault(item => item.Value == flag);
                    if (comparisonOption != null)
                        comparisonOperation.AddOption(comparisonOption);
                }
            }
        }

        /// <summary>
        /// Display names are read from StringResources when each operation or option is created, so
        /// they are fixed at construction.
        /// </summary>
        private string EqualCommonName => StringResources.ComparingConditionDefinitionMetadataEqual;
        private string NotEqualCommonName => StringResources.ComparingConditionDefinitionMetadataNotEqual;
        private string GreaterCommonName => StringResources.ComparingConditionDefinitionMetadataGreater;
        private string GreaterOrEqualCommonName => StringResources.ComparingConditionDefinitionMetadataGreaterOrEqual;
        private string LessCommonName => StringResources.ComparingConditionDefinitionMetadataLess;
        private string LessOrEqualCommonName => StringResources.ComparingConditionDefinitionMetadataLessOrEqual;
        private string ContainsCommonName => StringResources.ComparingConditionDefinitionMetadataContains;
        private string NotContainsCommonName => StringResources.ComparingConditionDefinitionMetadataNotContains;
        private string IsContainedCommonName => StringResources.ComparingConditionDefinitionMetadataIsContained;
        private string IsNotContainedCommonName => StringResources.ComparingConditionDefinitionMetadataIsNotContained;
        private string ContainsNumericName => StringResources.ComparingConditionDefinitionMetadataRangeContains;
        private string NotContainsNumericName => StringResources.ComparingConditionDefinitionMetadataRangeNotContains;
        private string IsContainedNumericName => StringResources.ComparingConditionDefinitionMetadataRangeIsContained;
        private string IsNotContainedNumericName => StringResources.ComparingConditionDefinitionMetadataRangeIsNotContained;
        private string CaseSensitiveOptionName => StringResources.ComparingConditionDefinitionMetadataCaseSensitive;
        private string PartialEntryOptionName => StringResources.ComparingConditionDefinitionMetadataPartialEntry;
        private string NearestOptionName => StringResources.ComparingConditionDefinitionMetadataNearestOption;
        private string Iso13399Name => StringResources.ComparingConditionDefinitionMetadataISO13399;

        /// <summary>
        /// Binary, BooleanBased, Color, Image, Optical and Guid all get the same pair of
        /// operations, values 1 and 2, with no options.
        /// </summary>
        private void FillForBinary()
        {
            AddOperation(1, EqualCommonName);
            AddOperation(2, NotEqualCommonName);
        }

        private void FillForBooleanBased()
        {
            AddOperation(1, EqualCommonName);
            AddOperation(2, NotEqualCommonName);
        }

        private void FillForColor()
        {
            AddOperation(1, EqualCommonName);
            AddOperation(2, NotEqualCommonName);
        }

        /// <summary>
        /// Six operations, no options; the values differ from Numeric's for the same names (Greater
        /// is 3 here and 5 there), so a value is only meaningful together with its type.
        /// </summary>
        private void FillForDateTime()
        {
            AddOperation(1, EqualCommonName);
            AddOperation(2, NotEqualCommonName);
            AddOperation(3, GreaterCommonName);
            AddOperation(6, GreaterOrEqualCommonName);
            AddOperation(5, LessCommonName);
            AddOperation(4, LessOrEqualCommonName);
        }

        /// <summary>
        /// Two options, values 1 and 2, are added before the operations; Equal, NotEqual and 13399
        /// carry full options 1, while the four contains operations carry 3, which covers both
        /// option values.
        /// </summary>
        private void FillForTextBased()
        {
            AddOption(CaseSensitiveOptionName, 1);
            AddOption(PartialEntryOptionName, 2);
            AddOperation(1, EqualCommonName, 1);
            AddOperation(2, NotEqualCommonName, 1);
            AddOperation(3, ContainsCommonName, 3);
            AddOperation(4, NotContainsCommonName, 3);
            AddOperation(5, IsContainedCommonName, 3);
            AddOperation(6, IsNotContainedCommonName, 3);
            AddOperation(13399, Iso13399Name, 1);
        }

        private void FillForImage()
        {
            AddOperation(1, EqualCommonName);
            AddOperation(2, NotEqualCommonName);
        }

        /// <summary>
        /// One option, value 1; only the four ordering operations carry it, and the range
        /// operations 7 to 10 get full options 0.
        /// </summary>
        private void FillForNumeric()
        {
            AddOption(NearestOptionName, 1);
            AddOperation(1, EqualCommonName);
            AddOperation(2, NotEqualCommonName);
            AddOperation(5, GreaterCommonName, 1);
            AddOperation(6, GreaterOrEqualCommonName, 1);
            AddOperation(3, LessCommonName, 1);
            AddOperation(4, LessOrEqualCommonName, 1);
            AddOperation(7, ContainsNumericName);
            AddOperation(8, NotContainsNumericName);
            AddOperation(9, IsContainedNumericName);
            AddOperation(10, IsNotContainedNumericName);
        }

        private void FillForOptical()
        {
            AddOperation(1, EqualCommonName);
            AddOperation(2, NotEqualCommonName);
        }

        private void FillForGuid()
        {
            AddOperation(1, EqualCommonName);
            AddOperation(2, NotEqualCommonName);
        }

        /// <summary>
        /// Full options default to 0 for operations that take no options.
        /// </summary>
        private void AddOperation(int value, string name, int fullOptions = 0)
        {
            var comparisonOperation = new ComparisonOperation(value, name, fullOptions);
            ComparisonOperations.Add(comparisonOperation);
        }

        /// <summary>
        /// Takes name then value, the reverse of the AddOperation order and of the ComparisonOption
        /// constructor it calls.
        /// </summary>
        private void AddOption(string name, int value)
        {
            var option = new ComparisonOption(value, name);
            ComparisonOptions.Add(option);
        }
    }
}
