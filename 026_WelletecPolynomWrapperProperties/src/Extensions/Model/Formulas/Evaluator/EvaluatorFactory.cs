/*
 * Resolves formula function names to evaluator objects. Each name in the table maps to a delegate
 * that builds its evaluator around the registry given to the constructor, so all evaluators share
 * that registry. GetOrCreate builds an evaluator only on the first request for its name, caches
 * it, and returns that same instance on every later request. Unknown names give null. The cache is
 * guarded by a lock, so concurrent formula evaluation can call GetOrCreate without racing on the
 * dictionary.
 */
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Math;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Polynom.DoubleFuncs;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.TypeCasting;


namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator
{
    internal class EvaluatorFactory
    {
        /// <summary>
        /// Maps a function name to a delegate that builds its evaluator. It is filled once in the
        /// constructor and only read afterwards. The default string comparer is ordinal and
        /// case-sensitive, so "tostring" finds nothing while "ToString" does.
        /// </summary>
        private readonly IReadOnlyDictionary<string, Func<IEvaluator>> _evaluators;
        /// <summary>
        /// Holds at most one evaluator per name. Only GetOrCreate adds to it, and it also serves as
        /// the lock object for that method.
        /// </summary>
        private readonly Dictionary<string, IEvaluator> _evaluatorCache = [];
        /// <summary>
        /// The lambdas capture the registry, but no evaluator is created here. Each one is built on
        /// its first request.
        /// </summary>
        public EvaluatorFactory(PropertiesModelRegistry registry)
        {
            // The collection initializer calls Add, so repeating a name would throw
            // ArgumentException when the factory is constructed. Every name therefore appears
            // once. AsString and ToString are separate entries backed by separate classes.
            _evaluators = new Dictionary<string, Func<IEvaluator>>()
            {
                { "GetPropertyValue", () => new GetPropertyValue(registry) },
                { "GetPropertyUnit", () => new GetPropertyUnit(registry) },
                { "GetDoublePropertyValueWithUnit", () => new GetDoublePropertyValueWithUnit(registry) },
                { "GetUnitName", () => new GetUnitName(registry) },
                { "ConvertUnit", () => new ConvertUnit(registry) },
                { "StringFormat", () => new StringFormat(registry) },
                { "StringLength", () => new StringLength(registry) },
                { "StringExtract", () => new StringExtract(registry) },
                { "StringSubstr", () => new StringSubstr(registry) },
                { "StringEquals", () => new StringEquals(registry) },
                { "StringToLower", () => new StringToLower(registry) },
                { "StringToUpper", () => new StringToUpper(registry) },
                { "StringTrim", () => new StringTrim(registry) },
                { "StringTrimStart", () => new StringTrimStart(registry) },
                { "StringTrimEnd", () => new StringTrimEnd(registry) },
                { "StringIndexOf", () => new StringIndexOf(registry) },
                { "StringReplace", () => new StringReplace(registry) },
                { "StringIsEmpty", () => new StringIsEmpty(registry) },
                { "StringArray", () => new StringArray(registry) },
                { "StringRemove", () => new StringRemove(registry) },
                { "StringSplit", () => new StringSplit(registry) },
                { "AsString", () => new AsString(registry) },
                { "ToString", () => new ToString(registry) },
                { "ToInt", () => new ToInt(registry) },
                { "ToBool", () => new ToBool(registry) },
                { "ToDouble", () => new ToDouble(registry) },
                { "GetDocuments", () => new GetDocuments(registry) },
                { "GetViewpoints", () => new GetViewpoints(registry) },
                { "GetElements", () => new GetElements(registry) },
                { "First", () => new First(registry) },
                { "FindFirst", () => new FindFirst(registry) },
                { "GetOwnerGroup", () => new GetOwnerGroup(registry) },
                { "GetLinkedObjects", () => new GetLinkedObjects(registry) },
                { "GetLinkedInstances", () => new GetLinkedInstances(registry) },
                { "IsNull", () => new IsNull(registry) },
                { "EvaluateFormula", () => new EvaluateFormula(registry) },
                { "EvaluateParameter", () => new EvaluateParameter(registry) },
                { "StringPrefixSuffix", () => new StringPrefixSuffix(registry) },
                { "VaultNumber", () => new VaultNumber(registry) },
                { "CatalogNumber", () => new CatalogNumber(registry) },
                { "ReferenceNumber", () => new ReferenceNumber(registry) },
                { "GroupNumber", () => new GroupNumber(registry) },
                { "GetGroupObjects", () => new GetGroupObjects(registry) },
                { "StringSubstring", () => new StringSubstring(registry) },
                { "GetEnumItemDescription", () => new GetEnumItemDescription(registry) },
                { "GetUnitDesignation", () => new GetUnitDesignation(registry) },
                { "GetUnitCodeOkei", () => new GetUnitCodeOkei(registry) },
                { "GetUnitInternationalDesignationOkei", () => new GetUnitInternationalDesignationOkei(registry) },
                { "GetUnitLiteralDesignation", () => new GetUnitLiteralDesignation(registry) },
                { "GetUnitInternationalLiteralDesignation", () => new GetUnitInternationalLiteralDesignation(registry) },
                { "GetGroupClassId", () => new GetGroupClassId(registry) },
                { "GetTablePropertyRows", () => new GetTablePropertyRows(registry) },
                { "GetTablePropertyRowAbs", () => new GetTablePropertyRowAbs(registry) },
                { "GetTablePropertyRowRel", () => new GetTablePropertyRowRel(registry) },
                { "GetGroupsForDocument", () => new GetGroupsForDocument(registry) },
                { "GetObjectsForDocument", () => new GetObjectsForDocument(registry) },
                { "GetPropertyValues", () => new GetPropertyValues(registry) },
                { "StringJoin", () => new StringJoin(registry) },
                { "Find", () => new Find(registry) },
                { "AppServerDateTime", () => new AppServerDateTime(registry) },
                { "StringDateTime", () => new StringDateTime(registry) },
                { "ToPlainText", () => new ToPlainText(registry) },
                { "GetGroupObjectsRecursively", () => new GetGroupObjectsRecursively(registry) },
                { "MaxCollection", () => new MaxCollection(registry) },
                { "MinCollection", () => new MinCollection(registry) },
                { "OrderBy", () => new OrderBy(registry) },
                { "OrderByDescending", () => new OrderByDescending(registry) },
                { "GetTableRowOwner", () => new GetTableRowOwner(registry) },
                { "GetOkeiCodeUnit", () => new GetOkeiCodeUnit(registry) },
                { "GetElementFactoryTableRow", () => new GetElementFactoryTableRow(registry) },
                { "GetDoubleRange", () => new GetDoubleRange(registry) },
                { "GetDoubleTolerance", () => new GetDoubleTolerance(registry) },
                { "MinRange", () => new MinRange(registry) },
                { "MaxRange", () => new MaxRange(registry) },
                { "MinTolerance", () => new MinTolerance(registry) },
                { "MaxTolerance", () => new MaxTolerance(registry) },
                { "Nominal", () => new Nominal(registry) },
                { "IsRange", () => new IsRange(registry) },
                { "IsTolerance", () => new IsTolerance(registry) },
                { "IsNominal", () => new IsNominal(registry) },
            };
        }

        /// <summary>
        /// Gives back one shared instance per name, reused for every later call with that name. The
        /// shown evaluators keep only the registry and write their result into FunctionArgs, so no
        /// per-call data stays on the instance.
        /// </summary>
        public IEvaluator? GetOrCreate(string name)
        {
            // Makes the cache miss, the construction and the Add one atomic step. Without the
            // lock, two threads could both miss the same name, and the second Add would throw.
            // Concurrent reads and writes could also corrupt the Dictionary.
            lock (_evaluatorCache)
            {
                // This fast path serves every request after the first for a known name.
                if (_evaluatorCache.TryGetValue(name, out IEvaluator? cachedEvaluator))
                {
                    // The same object is returned as on the first call for this name, not a new
                    // one.
                    return cachedEvaluator;
                }

                // An unregistered name adds nothing to the cache, so each lookup for it repeats
                // both dictionary lookups. For example, "StringCut" is in neither dictionary, so
                // it falls through to null every time.
                if (_evaluators.TryGetValue(name, out Func<IEvaluator>? evaluatorCtor))
                {
                    // The constructor runs while the lock is held. If it throws, nothing is cached
                    // and the next call for the name tries again.
                    var evaluator = evaluatorCtor.Invoke();
                    // Add cannot hit a duplicate here because TryGetValue missed under the same
                    // lock.
                    _evaluatorCache.Add(name, evaluator);
                    return evaluator;
                }
            }

            // This is reached only for a name with no entry in the table. The caller has to handle
            // null, since no exception is raised here.
            return null;
        }
    }
}
