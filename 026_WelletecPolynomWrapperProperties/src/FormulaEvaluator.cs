/*
 * Computes a property value from a formula body by passing the body to an expression engine and
 * converting the engine's result into the property value type the caller asks for. The
 * constructors build and cache the root expression and record the formula's parameters. Evaluate
 * then runs the expression, and the engine calls back into two handlers whenever it meets a
 * function or parameter name. Parameter names are resolved against the formula on top of a stack
 * of objects being evaluated, and their bodies are evaluated recursively on that same stack. Their
 * results are cached for the life of the instance. Errors are rethrown as
 * InvalidOperationException messages that name the root formula and, when it differs, the
 * subformula being evaluated.
 */
using Polynom.Values;
namespace Welletec.Polynom.Wrapper.Properties
{
    using Welletec.Polynom.Calc;
    using Welletec.Polynom.Common;
    using Welletec.Polynom.Common.Values;
    using Welletec.Polynom.Common.Values.Boolean;
    using Welletec.Polynom.Common.Values.DateTime;
    using Welletec.Polynom.Common.Values.Double;
    using Welletec.Polynom.Common.Values.EnumValue;
    using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
    using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
    using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
    using Welletec.Polynom.Common.Values.EnumWithDescription.String;
    using Welletec.Polynom.Common.Values.Integer;
    using Welletec.Polynom.Common.Values.String;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Wrapper.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Предоставляет функции для вычисления результата формулы определения значения свойства.
    /// </summary>
    public sealed class FormulaEvaluator
    {
        /// <summary>
        /// Bound on nested evaluations. InnerEvaluate pushes before it checks, so the check fails
        /// when the stack reaches 256 entries, which allows at most 255 nested levels. A parameter
        /// whose body refers to itself never reaches the cache, because the cache is written only
        /// after evaluation returns, so it recurses until this limit throws.
        /// </summary>
        private const int MaxRecursiveCalcLevel = 256;

        /// <summary>
        /// Root formula. Evaluate uses it as the stack entry, and RaiseException compares it by
        /// reference to tell root errors from subformula errors.
        /// </summary>
        private readonly IFormula _formula;

        private readonly IPropertyOwner _owner;

        /// <summary>
        /// Formula parameters keyed by qualified name (formula identifier, colon, parameter name).
        /// RegisterFormulaParameters fills it and GetFormulaParameter reads it.
        /// </summary>
        private readonly Dictionary<string, IFormulaParameter> _parameters;

        /// <summary>
        /// Stays null when the three-argument constructor is used. ToPropertyValue reads it only
        /// for the five enum result types, so those types require the four-argument constructor.
        /// </summary>
        private readonly IPropertyDefinition _propertyDefinition;

        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Expression for a single-segment body, taken from the expression cache in the
        /// constructor. When the body splits into several segments, Evaluate replaces it with a
        /// fresh expression for each segment.
        /// </summary>
        private Expression _expression;

        /// <summary>
        /// Result type of the latest Evaluate call, kept so the parameter handler can convert
        /// multi-segment parameter results to the same type. Before any Evaluate call it holds the
        /// enum's default value.
        /// </summary>
        private PropertyDefinitionType _propertyDefinitionType;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FormulaEvaluator"/>.
        /// </summary>
        /// <param name="owner">Объект, являющийся владельцем формулы.</param>
        /// <param name="formula">Проверяемая формула.</param>
        /// <param name="propertyDefinition">Определение свойства.</param>
        /// <param name="registry">Реестр модели свойств.</param>
        public FormulaEvaluator(
            IPropertyOwner owner,
            IFormula formula,
            IPropertyDefinition propertyDefinition,
            IPropertiesModelRegistry registry)
            : this(owner, formula, registry)
        {
            // The chained constructor runs first, so the expression and parameters already exist
            // when the definition is stored; building them does not read it.
            this._propertyDefinition = propertyDefinition;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="FormulaEvaluator"/>.
        /// </summary>
        /// <param name="owner">Объект, являющийся владельцем формулы.</param>
        /// <param name="formula">Проверяемая формула.</param>
        /// <param name="registry">Реестр модели свойств.</param>
        public FormulaEvaluator(IPropertyOwner owner, IFormula formula, IPropertiesModelRegistry registry)
        {
            this._formula = formula;
            this._registry = registry;
            this._owner = owner;
            // The fields declared below the constructor get their initializers run before this
            // body, so CreateExpression can already use the expression cache here.
            this._expression = this.CreateExpression(formula);
            // This dictionary has to exist before RegisterFormulaParameters runs, because that
            // method adds to it.
            this._parameters = new Dictionary<string, IFormulaParameter>();
            this.RegisterFormulaParameters(formula);
        }

        /// <summary>
        /// Expression cache keyed by the identifier of a formula or of a formula parameter. Both
        /// kinds share one dictionary, and multi-segment bodies bypass it.
        /// </summary>
        private readonly Dictionary<CoreObjectIdentifier, Expression> _expressions = new();

        /// <summary>
        /// Objects currently being evaluated, innermost on top. GetActiveFormula reads the top
        /// entry to decide which formula's parameter names are in scope.
        /// </summary>
        private readonly Stack<IModelObject> _objectStack = new();

        /// <summary>
        /// Results of parameters already evaluated, keyed by qualified name and kept for the
        /// instance's life. A parameter used several times, or across several Evaluate calls, is
        /// computed once; a null result is cached too.
        /// </summary>
        private readonly Dictionary<string, object?> _valueCache = new();

        /// <summary>
        /// Пройти по параметрам формулы для запоминания.
        /// </summary>
        internal void RegisterFormulaParameters(IFormula formula)
        {
            foreach (var param in formula.Parameters)
            {
                // Names are qualified with the formula identifier, so two formulas may use the
                // same parameter name without clashing. A repeated name within one formula throws
                // before it is added; a formula used again registers nothing new.
                var qualifiedParamName = this.GetQualifiedParamName(formula.Identifier, param.Name);
                if (this._parameters.TryGetValue(qualifiedParamName, out var known) && Equals(known, param))
                    continue;
                if (this._parameters.ContainsKey(qualifiedParamName))
                {
                    // RaiseException always throws, so the Add below only runs for names not yet
                    // present and cannot hit a duplicate key.
                    this.RaiseException(string.Format(StringResources.FormulaDuplicatedParameterName, param.Name));
                }

                this._parameters.Add(qualifiedParamName, param);
            }
        }

        private Expression InnerCreateExpression(string body)
        {
            // A null or empty body becomes the literal "null", so a formula without a body
            // evaluates to null and ToPropertyValue then yields no value. Every new expression
            // gets the same fixed names: Pi, null, this (the owning object) and the four row
            // constants.
            var expr = new Expression(string.IsNullOrEmpty(body) ? "null" : body)
            {
                Parameters =
                        {
                            { "Pi", Math.PI },
                            { "null", null },
                            { "this", this._owner },
                            { "first_row", int.MinValue },
                            { "last_row", int.MaxValue },
                            { "next_row", 1 },
                            { "prev_row", -1 },
                        },
            };
            // Both handlers are attached to every expression, including those for parameter bodies
            // and single segments, so nested expressions resolve functions and parameters the same
            // way.
            expr.EvaluateFunction += this.OnEvaluateFunctionHandler;
            expr.EvaluateParameter += this.OnEvaluateParameterHandler;
            return expr;
        }

        internal Expression CreateExpression(string body)
        {
            // Not cached: each call builds a new expression, unlike the overloads that take a
            // formula or a parameter.
            return this.InnerCreateExpression(body);
        }

        internal Expression CreateExpression(IFormula formula)
        {
            // Cached per formula identifier: the first call parses the body, and later calls
            // return the same expression instance.
            if (this._expressions.TryGetValue(formula.Identifier, out var result))
            {
                return result;
            }

            result = this.InnerCreateExpression(formula.Body);
            this._expressions.Add(formula.Identifier, result);
            return result;
        }

        internal Expression CreateExpression(IFormulaParameter formulaParameter)
        {
            // Same caching as for formulas, keyed by the parameter's identifier in the shared
            // dictionary.
            if (this._expressions.TryGetValue(formulaParameter.Identifier, out var result))
            {
                return result;
            }

            result = this.InnerCreateExpression(formulaParameter.Body);
            this._expressions.Add(formulaParameter.Identifier, result);
            return result;
        }

        internal object InnerEvaluate(IModelObject coreObject, Expression expression)
        {
            try
            {
                // The push sits inside try so that the pop in finally balances it even when the
                // depth check throws.
                this._objectStack.Push(coreObject);
                // Example: with 255 entries already on the stack, this push makes 256 and the
                // method throws before evaluating.
                if (this._objectStack.Count >= MaxRecursiveCalcLevel)
                {
                    throw new InvalidOperationException(StringResources.FormulaRecursiveCalculationDepthLimitExceeded);
                }

                // During evaluation the engine calls the function and parameter handlers. These
                // may re-enter this method for parameter bodies, which grows the stack.
                return expression.Evaluate();
            }
            catch (EvaluationException evalEx)
            {
                // Only engine evaluation errors are wrapped here with the formula error text. The
                // depth-limit exception and exceptions from RaiseException pass through unchanged.
                throw new InvalidOperationException(string.Format(
                    StringResources.FormulaErrorCalculating, evalEx.Message), evalEx);
            }
            finally
            {
                this._objectStack.Pop();
            }
        }

        /// <summary>
        /// Вычислить результат формулы.
        /// </summary>
        /// <param name="propertyDefinitionType"> Тип определения свойства. </param>
        /// <returns>Результат формулы.</returns>
        public IPropertyValueCommon? Evaluate(PropertyDefinitionType propertyDefinitionType)
        {
            // Stored before evaluation because the parameter handler converts multi-segment
            // parameter results with this type.
            this._propertyDefinitionType = propertyDefinitionType;
            IPropertyValueCommon? result = null;
            // The body is treated as a sequence of expressions separated by ");". Example:
            // "F(5);\"mm\"" splits into "F(5" and "\"mm\"", and every segment but the last gets
            // its ")" back, giving "F(5)" and "\"mm\"". A body without that separator yields one
            // segment and uses the expression built in the constructor.
            var expressionBodies = (this._formula.Body ?? string.Empty).Split(new[] { ");" }, StringSplitOptions.None);
            var expressionCounter = 0;
            foreach (var expressionBody in expressionBodies)
            {
                if (expressionBodies.Length > 1)
                {
                    expressionCounter++;

                    var actualBody = expressionCounter == expressionBodies.Length
                        ? expressionBody
                        : expressionBody + ")";

                    // Segment expressions are built fresh and not cached. Each one replaces the
                    // instance's expression, which the Evaluate call below runs.
                    this._expression = this.InnerCreateExpression(actualBody);
                }

                // Runs with the root formula on the stack, so parameter names inside any segment
                // are qualified against the root formula.
                var evaluatedValue = this.Evaluate();
                // A string segment that follows a double result is first tried as a measurement
                // unit code. In the example above, "F(5)" gives a double value and "\"mm\""
                // evaluates to a string. If the registry knows that code, the double is rebuilt
                // with the same format, value, bounds and tolerances plus that unit.
                if (result is DoublePropertyValueProxy doubleRes && evaluatedValue is string measureUnitCode)
                {
                    // Для случая, если в формуле задавали только строку с кодом единицы измерения,
                    // то проверим, если переданный код относится к единице измерения, то вернем такой объект значения свойства,
                    // с указанием единицы измерения
                    var measureUnit = this._registry.MeasurementsModelRegistry.GetMeasureUnitByCode(measureUnitCode);
                    if (measureUnit != null)
                    {
                        result = new DoublePropertyValueProxy(
                            doubleRes.FormatType, doubleRes.Value, doubleRes.MinValue, doubleRes.MaxValue, doubleRes.LowerTolerance, doubleRes.UpperTolerance, this._registry.CommonModelRegistry, measureUnitId: measureUnit.Identifier);
                        // Stopping here keeps the rebuilt value, and any later segments are not
                        // evaluated.
                        break;
                    }
                }

                // Otherwise each segment overwrites the result, so only the last segment's
                // converted value is returned, unless the unit case stopped the loop earlier.
                result = this.ToPropertyValue(propertyDefinitionType, evaluatedValue);
            }

            return result;
        }

        private object Evaluate()
        {
            // Evaluates the instance's current expression with the root formula as the stack
            // entry.
            return this.InnerEvaluate(this._formula, this._expression);
        }

        private void OnEvaluateFunctionHandler(string name, FunctionArgs args)
        {
            // Function names are looked up in the registry. When no evaluator is found, the
            // handler leaves the arguments untouched.
            var evaluator = this._registry.GetOrCreateEvaluator(name);
            if (evaluator != null)
            {
                try
                {
                    // Only one injection happens per call. An evaluator that takes the registry
                    // gets it; otherwise an evaluator that takes an owning formula evaluator gets
                    // this instance.
                    if (evaluator is IEvaluatorWithRegistry evaluatorWithRegistry)
                    {
                        evaluatorWithRegistry.Registry = this._registry;
                    }
                    else if (evaluator is IEvaluatorWithOwnerFormula evaluatorOwner)
                    {
                        evaluatorOwner.FormulaEvaluator = this;
                    }

                    evaluator.Evaluate(name, args);
                }
                catch (Exception ex)
                {
                    // Any failure from the evaluator is rethrown through RaiseException, which
                    // keeps only the message text and adds the formula names. The original
                    // exception is not attached as the inner exception.
                    this.RaiseException(ex.Message);
                }
            }
        }

        internal IFormulaParameter GetFormulaParameter(string qualifiedParamName)
        {
            // The error message shows only the text after the last colon of the qualified name.
            // Example: a key ending in ":depth" is reported as "depth".
            if (!this._parameters.TryGetValue(qualifiedParamName, out var result))
            {
                // RaiseException always throws, so an unset result is never returned.
                this.RaiseException(string.Format(StringResources.FormulaMissingParameterWithName, qualifiedParamName.Split(':').Last()));
            }

            return result;
        }

        internal string GetQualifiedParamName(CoreObjectIdentifier identifier, string name)
        {
            // Example: a formula identifier whose string form is F1 and a parameter named depth
            // give the key "F1:depth".
            return $"{identifier}:{name}";
        }

        private IFormula GetActiveFormula()
        {
            // Outside any evaluation, the root formula is in scope.
            if (this._objectStack.Count == 0)
            {
                return this._formula;
            }

            var result = this._objectStack.Peek();
            if (result is IFormula formula)
            {
                return formula;
            }

            // Any entry that is not a formula is cast to a formula parameter, and the cast throws
            // InvalidCastException for anything else. The parameter's owning formula is then in
            // scope, so names inside a parameter body are qualified against that formula.
            return ((IFormulaParameter)result).Formula;
        }

        internal string GetQualifiedParamName(string name)
        {
            return this.GetQualifiedParamName(this.GetActiveFormula().Identifier, name);
        }

        internal bool TryGetCachedParamValue(string qualifiedParamName, out object? value)
        {
            return this._valueCache.TryGetValue(qualifiedParamName, out value);
        }

        internal void AddCachedParamValue(string qualifiedParamName, object? value)
        {
            // Add throws on an existing key; the parameter handler calls this only after a cache
            // miss.
            this._valueCache.Add(qualifiedParamName, value);
        }

        private void OnEvaluateParameterHandler(string name, ParameterArgs args)
        {
            // The name is qualified against the formula on top of the stack, so the same name can
            // refer to different parameters in the root formula and in a subformula.
            var qualifiedParamName = this.GetQualifiedParamName(name);
            if (!this.TryGetCachedParamValue(qualifiedParamName, out var result))
            {
                var parameter = this.GetFormulaParameter(qualifiedParamName);

                // Parameter bodies are split on ");" exactly as formula bodies are in Evaluate.
                var expressionBodies = (parameter.Body ?? string.Empty).Split(new[] { ");" }, StringSplitOptions.None);
                var expressionCounter = 0;
                // Multi-segment parameters are converted to a property value of the latest
                // Evaluate result type before caching. Single-segment parameters cache the raw
                // engine value instead.
                if (expressionBodies.Length > 1)
                {
                    IPropertyValueCommon? propertyValue = null;
                    foreach (var expressionBody in expressionBodies)
                    {
                        expressionCounter++;

                        var actualBody = expressionCounter == expressionBodies.Length
                            ? expressionBody
                            : expressionBody + ")";

                        var expression = this.InnerCreateExpression(actualBody);
                        // The parameter is pushed for each segment, so names in its body are
                        // qualified against the parameter's own formula.
                        var evaluatedValue = this.InnerEvaluate(parameter, expression);
                        // Same measurement unit rule as in Evaluate: a unit code that follows a
                        // double result attaches the unit and ends the loop.
                        if (propertyValue is DoublePropertyValueProxy doubleRes && evaluatedValue is string measureUnitCode)
                        {
                            // Для случая, если в формуле задавали только строку с кодом единицы измерения,
                            // то проверим, если переданный код относится к единице измерения, то вернем такой объект значения свойства,
                            // с указанием единицы измерения
                            var measureUnit = this._registry.MeasurementsModelRegistry.GetMeasureUnitByCode(measureUnitCode);
                            if (measureUnit != null)
                            {
                                propertyValue = new DoublePropertyValueProxy(
                                    doubleRes.FormatType,
                                    doubleRes.Value,
                                    doubleRes.MinValue,
                                    doubleRes.MaxValue,
                                    doubleRes.LowerTolerance,
                                    doubleRes.UpperTolerance,
                                    this._registry.CommonModelRegistry,
                                    measureUnitId: measureUnit.Identifier);
                                break;
                            }
                        }

                        propertyValue = this.ToPropertyValue(this._propertyDefinitionType, evaluatedValue);
                    }

                    result = propertyValue;

                    // A null conversion result is cached as well, so that conversion is not
                    // attempted again.
                    this.AddCachedParamValue(qualifiedParamName, result);
                }
                else
                {
                    // Single-segment bodies reuse the expression cached under the parameter's
                    // identifier.
                    var expression = this.CreateExpression(parameter);
                    result = this.InnerEvaluate(parameter, expression);
                    this.AddCachedParamValue(qualifiedParamName, result);
                }
            }

            // The engine takes this as the parameter's value, whether it was just computed or came
            // from the cache.
            args.Result = result;
        }

        internal IFormula GetFormulaByCode(string formulaCode)
        {
            // A missing code throws through RaiseException, so callers never receive null.
            var formula = this._registry.FormulasPackageRegistry.GetFormulaByCode(formulaCode);
            if (formula == null)
            {
                this.RaiseException(string.Format(StringResources.FormulaCodeNotFound, formulaCode));
            }

            return formula;
        }

        private IPropertyValueCommon? ToPropertyValue(PropertyDefinitionType propertyDefinitionType, object value)
        {
            // A null engine result means no value for every result type, and no conversion is
            // attempted.
            if (value == null)
            {
                return null;
            }

            switch (propertyDefinitionType)
            {
                case PropertyDefinitionType.Double:
                    {
                        // In each branch below, a value that already implements the matching value
                        // interface is returned as is. Anything else is converted with the
                        // registry-aware extension methods and wrapped in a new proxy.
                        if (value is IDoubleValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else if (value is DoubleFormulaValue)
                        {
                            var doubleResult = (DoubleFormulaValue)value;
                            // Kinds not listed below leave the format at NumberInRange.
                            var propValueDoubleFormat = PropValueDoubleFormat.NumberInRange;
                            switch (doubleResult.PropValueDoubleFormat)
                            {
                                case DoubleValueKind.Simple:
                                    propValueDoubleFormat = PropValueDoubleFormat.Simple;
                                    break;
                                case DoubleValueKind.Range:
                                    propValueDoubleFormat = PropValueDoubleFormat.Range;
                                    doubleResult.MaxValue = doubleResult.MaxValue;
                                    doubleResult.MinValue = doubleResult.MinValue;
                                    break;
                                case DoubleValueKind.NumberInRange:
                                    propValueDoubleFormat = PropValueDoubleFormat.NumberInRange;
                                    break;
                                case DoubleValueKind.Tolerance:
                                    propValueDoubleFormat = PropValueDoubleFormat.Tolerance;
                                    break;
                                default:
                                    break;
                            }
                            CoreObjectIdentifier? measureUnitId = null;
                            if (doubleResult.MeasureUnitId != null)
                            {
                                // The unit identifier is rebuilt from its type and object parts
                                // into the model's identifier type.
                                measureUnitId = CoreObjectIdentifier.Create(doubleResult.MeasureUnitId.Value.TypeId, doubleResult.MeasureUnitId.Value.ObjectId);
                            }

                            return new DoublePropertyValueProxy(
                                propValueDoubleFormat,
                                doubleResult.Value,
                                doubleResult.MinValue,
                                doubleResult.MaxValue,
                                doubleResult.LowerTolerance,
                                doubleResult.UpperTolerance,
                                this._registry.CommonModelRegistry,
                                measureUnitId: measureUnitId);
                        }
                        else
                        {
                            // Any other value is converted to double and wrapped with only the
                            // value and the common registry.
                            return new DoublePropertyValueProxy(value.ToDouble(this._registry), this._registry.CommonModelRegistry);
                        }
                    }

                case PropertyDefinitionType.Integer:
                    {
                        if (value is IIntegerValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            return new IntegerPropertyValueProxy(value.ToInt(this._registry), this._registry.CommonModelRegistry);
                        }
                    }

                case PropertyDefinitionType.String:
                    {
                        if (value is IStringValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            return new StringPropertyValueProxy(value.ToStr(this._registry), this._registry.CommonModelRegistry);
                        }
                    }

                case PropertyDefinitionType.Rtf:
                    {
                        if (value is IRtfValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            return new RtfPropertyValueProxy(value.ToStr(this._registry), this._registry.CommonModelRegistry);
                        }
                    }

                case PropertyDefinitionType.Boolean:
                    {
                        if (value is IBooleanValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            return new BooleanPropertyValueProxy(value.ToBool(this._registry), this._registry.CommonModelRegistry);
                        }
                    }

                case PropertyDefinitionType.Enum:
                    {
                        if (value is IEnumValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            // The result's text is matched against the definition's items, and no
                            // match yields null rather than an error. The cast needs the
                            // definition passed to the four-argument constructor.
                            var enumResult = value.ToStr(this._registry);
                            var enumResultItem = ((IEnumPropertyDefinition)this._propertyDefinition).FindItem(enumResult);
                            if (enumResultItem == null)
                            {
                                return null;
                            }
                            else
                            {
                                return new EnumPropertyValueProxy(
                                    new EnumItem(enumResultItem.Value), this._registry.CommonModelRegistry);
                            }
                        }
                    }

                case PropertyDefinitionType.EnumBool:
                    {
                        if (value is IEnumBoolValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            // The enum-with-description types work like Enum: convert to the item
                            // type, look the item up in the definition, and return null when none
                            // matches. The new proxy copies the found item's value and
                            // description.
                            var enumWithDescriptionResult = value.ToBool(this._registry);
                            var enumWithDescriptionBoolResult = ((IEnumBoolPropertyDefinition)this._propertyDefinition).FindItem(enumWithDescriptionResult);
                            if (enumWithDescriptionBoolResult == null)
                            {
                                return null;
                            }
                            else
                            {
                                return new EnumPropertyValueBoolProxy(
                                    new Polynom.Common.Values.EnumWithDescription.Bool.EnumBoolItem(enumWithDescriptionBoolResult.Value, enumWithDescriptionBoolResult.Description), this._registry.CommonModelRegistry);
                            }
                        }
                    }

                case PropertyDefinitionType.EnumInt:
                    {
                        if (value is IEnumIntValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            var enumWithDescriptionResult = value.ToInt(this._registry);
                            var enumWithDescriptionIntResult = ((IEnumIntPropertyDefinition)this._propertyDefinition).FindItem(enumWithDescriptionResult);
                            if (enumWithDescriptionIntResult == null)
                            {
                                return null;
                            }
                            else
                            {
                                return new EnumPropertyValueIntProxy(
                                    new Polynom.Common.Values.EnumWithDescription.Int.EnumIntItem(enumWithDescriptionIntResult.Value, enumWithDescriptionIntResult.Description), this._registry.CommonModelRegistry);
                            }
                        }
                    }

                case PropertyDefinitionType.EnumDouble:
                    {
                        if (value is IEnumDoubleValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            var enumWithDescriptionResult = value.ToDouble(this._registry);
                            var enumWithDescriptionDoubleResult = ((IEnumDoublePropertyDefinition)this._propertyDefinition).FindItem(enumWithDescriptionResult);
                            if (enumWithDescriptionDoubleResult == null)
                            {
                                return null;
                            }
                            else
                            {
                                return new EnumPropertyValueDoubleProxy(
                                    new Polynom.Common.Values.EnumWithDescription.Double.EnumDoubleItem(enumWithDescriptionDoubleResult.Value, enumWithDescriptionDoubleResult.Description), this._registry.CommonModelRegistry);
                            }
                        }
                    }

                case PropertyDefinitionType.EnumString:
                    {
                        if (value is IEnumStringValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else
                        {
                            var enumWithDescriptionResult = value.ToStr(this._registry);
                            var enumWithDescriptionDoubleResult = ((IEnumStringPropertyDefinition)this._propertyDefinition).FindItem(enumWithDescriptionResult);
                            if (enumWithDescriptionDoubleResult == null)
                            {
                                return null;
                            }
                            else
                            {
                                return new EnumPropertyValueStringProxy(
                                    new Polynom.Common.Values.EnumWithDescription.String.EnumStringItem(enumWithDescriptionDoubleResult.Value, enumWithDescriptionDoubleResult.Description), this._registry.CommonModelRegistry);
                            }
                        }
                    }

                case PropertyDefinitionType.DateTime:
                    {
                        if (value is IDateTimeValue)
                        {
                            return (IPropertyValueCommon)value;
                        }
                        else if (value is ValueTuple<DateTime, bool>)
                        {
                            var dateTimeResult = (ValueTuple<DateTime, bool>)value;
                            return new DateTimePropertyValueProxy(dateTimeResult.Item1.ToDateTime(this._registry), dateTimeResult.Item2, this._registry.CommonModelRegistry);
                        }
                        else
                        {
                            return new DateTimePropertyValueProxy(value.ToDateTime(this._registry), true, this._registry.CommonModelRegistry);
                        }
                    }

                case PropertyDefinitionType.Set:
                    // The value's text is split on ", " and each piece becomes an enum item, with
                    // empty pieces dropped. Example: "a, b" gives items a and b, and an empty
                    // string gives an empty list. Set items are not looked up in the property
                    // definition.
                    return new SetPropertyValueProxy(
                        value.ToString().Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries).Select(item => new EnumItem(item)).ToList(), this._registry.CommonModelRegistry);
                default:
                    // RaiseException always throws, so the null return below is never reached. The
                    // message names the value's runtime type, not the requested result type.
                    this.RaiseException(string.Format(StringResources.FormulaUnknownResultType, value.GetType().Name));
                    return null;
            }
        }

        private void RaiseException(string message)
        {
            // The message is chosen by which formula is on top of the stack when the error
            // happens.
            var activeFormula = this.GetActiveFormula();
            // This is a reference comparison, since both operands are typed as the interface.
            if (this._formula == activeFormula)
            {
                throw new InvalidOperationException(string.Format(StringResources.FormulaException, this._formula.Name, message));
            }
            else
            {
                // The subformula message names both the root formula and the formula being
                // evaluated when the error happened.
                throw new InvalidOperationException(
                    string.Format(StringResources.FormulaSubformulaException, this._formula.Name, activeFormula.Name, message));
            }
        }
    }
}
