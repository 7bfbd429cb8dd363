using System.Reflection;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Xunit;

namespace Welletec.Polynom.Wrapper.Properties.Tests;

/// <summary>
/// A formula's text runs through 026's FormulaEvaluator, the registry's function factory and 026's functions.
/// Only the stored formula objects (IFormula, IFormulaParameter) are stood in for, so no storage is needed.
/// </summary>
public class FormulaTests
{
    // The registry's package registries are only read by functions these tests don't call; its
    // measure units registry knows no unit code.
    private static readonly PropertiesModelRegistry Registry =
        (PropertiesModelRegistry)Activator.CreateInstance(typeof(PropertiesModelRegistry),
            new object?[29].Select((arg, i) => i == 3 ? Model<IMeasurementsModelRegistry>() : arg).ToArray())!;

    private static IPropertyValueCommon? Evaluate(string? body, params (string Name, string? Body)[] parameters)
    {
        var formula = Model<IFormula>(("Name", "F"), ("Body", body), ("Identifier", CoreObjectIdentifier.Create(1, 1)));
        var list = parameters.Select((p, i) => Model<IFormulaParameter>(
            ("Name", p.Name), ("Body", p.Body), ("Formula", formula), ("Identifier", CoreObjectIdentifier.Create(2, i + 1)))).ToList();
        Values(formula)["Parameters"] = Model<IModelCollection<IFormulaParameter>>(
            ("Count", list.Count), ("GetEnumerator", (Func<object>)(() => list.GetEnumerator())));
        return new FormulaEvaluator(null!, formula, Registry).Evaluate(PropertyDefinitionType.Double);
    }

    [Fact]
    public void FormulaWithParameterAndFunctionEvaluates()
    {
        var value = (IDoubleValue)Evaluate("GetDoubleTolerance(len * 4, 0.02, -0.01)", ("len", "1 + 1.5"))!;

        Assert.Equal(DoubleValueKind.Tolerance, value.Kind);
        Assert.Equal(10, value.Value, 9);
        Assert.Equal(9.99, value.MinValue, 9);
        Assert.Equal(10.02, value.MaxValue, 9);
        Assert.Equal(-0.01, value.LowerTolerance, 9);
        Assert.Equal(0.02, value.UpperTolerance, 9);
    }

    [Fact]
    public void ErrorsNameTheFormula()
    {
        // Wrong number of arguments: the function's own message, headed with the formula name.
        var ex = Assert.Throws<InvalidOperationException>(() => Evaluate("GetDoubleTolerance(1, 2)"));
        Assert.Equal("Formula \"F\": Function GetDoubleTolerance got 2 arguments; expected at least 3.", ex.Message);

        // A parameter the formula doesn't have.
        ex = Assert.Throws<InvalidOperationException>(() => Evaluate("x + 1"));
        Assert.Equal("Formula \"F\": Formula missing parameter with name: x.", ex.Message);

        // Text that doesn't parse and an unknown function: the engine's error, wrapped.
        foreach (var body in new[] { "1 +", "NoSuchFunction(1)" })
        {
            ex = Assert.Throws<InvalidOperationException>(() => Evaluate(body));
            Assert.IsType<EvaluationException>(ex.InnerException);
            Assert.StartsWith("Error calculating the formula: ", ex.Message);
        }
    }

    [Fact]
    public void A_number_with_an_unknown_unit_code_keeps_its_value()
    {
        Assert.Equal(5.5, ((IDoubleValue)Evaluate("GetDoublePropertyValueWithUnit(0, 'LENGTH', 5.5, 'no-such-unit')")!).Value);
    }

    [Fact]
    public void DivisionByZeroIsInfinite()
    {
        Assert.Equal(double.PositiveInfinity, ((IDoubleValue)Evaluate("1 / zero", ("zero", "0"))!).Value);
    }

    [Fact]
    public void A_formula_or_a_parameter_without_a_body_gives_no_value()
    {
        Assert.Null(Evaluate(null));
        Assert.Null(Evaluate("x", ("x", null)));
    }

    private static Dictionary<string, object?> Values(object model) => ((ModelStandIn)model).Members;

    private static T Model<T>(params (string Name, object? Value)[] members)
    {
        var model = DispatchProxy.Create<T, ModelStandIn>()!;
        foreach (var (name, value) in members)
        {
            Values(model)[name] = value;
        }
        return model;
    }

    /// <summary>Answers the members the evaluator reads from a stored model object; others give defaults.</summary>
    public class ModelStandIn : DispatchProxy
    {
        public Dictionary<string, object?> Members { get; } = new();

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            var name = method!.Name.StartsWith("get_") ? method.Name[4..] : method.Name;
            if (this.Members.TryGetValue(name, out var value))
            {
                return value is Func<object> call ? call() : value;
            }
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }
}
