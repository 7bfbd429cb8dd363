namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification
{
    /// <summary>
    /// Error in a code given to a catalogued object.
    /// </summary>
    public class CodificationException : WrappersException
    {
        public CodificationException(string message, params object[] args)
            : base(StringResources.CatalogizationExceptionPrefix + message, args)
        {
        }
    }

    /// <summary>
    /// Checks and prefixes the code of a codeable object. An absolute code is "prefix:code", the
    /// prefix naming the kind of object.
    /// </summary>
    public class CodeableApiObjectBehavior : ICodeableApiObjectBehavior
    {
        private const string PrefixDelimiter = ":";
        private const string QualifierDelimiter = "::";

        private readonly ICodeableApiObject _codeableApiObject;

        public CodeableApiObjectBehavior(ICodeableApiObject codeableApiObject)
        {
            _codeableApiObject = codeableApiObject;
        }

        public static string GetPrefixByTypeStatic(AbleToHaveCodeType type) => type switch
        {
            AbleToHaveCodeType.Concept => "c",
            AbleToHaveCodeType.PropertyDefinition => "pd",
            AbleToHaveCodeType.LinkDefinition => "ld",
            AbleToHaveCodeType.LinkDefinitionEnd => "lde",
            AbleToHaveCodeType.ElementFactory => "ef",
            _ => type.ToString()
        } + PrefixDelimiter;

        public string GetPrefixByType(AbleToHaveCodeType type) => GetPrefixByTypeStatic(type);

        public string GetPrefixedCode(AbleToHaveCodeType type) => GetPrefixedCode(type, _codeableApiObject.Code);

        public string GetPrefixedCode(AbleToHaveCodeType type, string value) => GetPrefixByType(type) + value;

        /// <summary>
        /// Checks the new code and that no sibling already has it; returns the code to store.
        /// </summary>
        public string BeforeSetValueCode(string oldValue, string value)
        {
            if (value == oldValue)
            {
                return value;
            }

            CheckCodeValid(value);
            if (_codeableApiObject.Siblings?.Any(t => !ReferenceEquals(t, _codeableApiObject) && t.Code == value) == true)
            {
                throw new CodificationException(StringResources.CodeableApiObjRequirementForCodeValueIsViolated, value);
            }

            return value;
        }

        public void CheckCodeValid(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new CodificationException(StringResources.CodeableApiObjCodeValueCannotBeEmpty);
            }

            if (value.Contains(QualifierDelimiter))
            {
                throw new CodificationException(StringResources.CodeableApiObjIsNotAllowedDelimiterCodeInText, QualifierDelimiter);
            }

            var prefixes = Enum.GetValues<AbleToHaveCodeType>().Select(GetPrefixByTypeStatic).ToList();
            if (prefixes.Any(value.StartsWith))
            {
                throw new CodificationException(StringResources.CodeableApiObjIsNotAllowedPredefinedPrefixesCodeInText, string.Join(", ", prefixes));
            }

            if (value.StartsWith('.') || value.EndsWith('.'))
            {
                throw new CodificationException(StringResources.CodeableApiObjIsNotAllowedUseDotAtBeginOrEndOfCodeValue);
            }

            if (value.Contains(".."))
            {
                throw new CodificationException(StringResources.CodeableApiObjIsNotAllowedUseDotSeveralTimesRow);
            }
        }
    }

    /// <summary>
    /// Builds absolute codes of objects qualified by their owners: "owner::part".
    /// </summary>
    public class AbsoluteCodeableApiObjectBehavior : IAbsoluteCodeableApiObjectBehavior
    {
        public string AggregateCodeQualifiers(params string[] qualifiers) =>
            string.Join("::", qualifiers.Where(t => !string.IsNullOrEmpty(t)));
    }
}
