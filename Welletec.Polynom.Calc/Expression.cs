using NCalc.Exceptions;
using NCalc.Handlers;

namespace Welletec.Polynom.Calc;

/// <summary>Handles a function the expression calls: sets <see cref="FunctionArgs.Result"/> or leaves it to the built-in functions.</summary>
public delegate void EvaluateFunctionHandler(string name, FunctionArgs args);

/// <summary>Gives the value of a parameter the expression names and <see cref="Expression.Parameters"/> lacks.</summary>
public delegate void EvaluateParameterHandler(string name, ParameterArgs args);

/// <summary>
/// A formula: parsing and arithmetic are NCalc's; the named parameters come first from <see cref="Parameters"/>,
/// then from <see cref="EvaluateParameter"/>; functions go first to <see cref="EvaluateFunction"/>.
/// A function argument is an <see cref="Expression"/> too, evaluated on demand in its caller's context.
/// </summary>
public class Expression
{
    private readonly NCalc.Expression? _expression;

    private readonly Func<object?>? _argument;

    public Expression(string expression)
    {
        this._expression = new NCalc.Expression(expression);
        this._expression.EvaluateParameter += this.OnEvaluateParameter;
        this._expression.EvaluateFunction += this.OnEvaluateFunction;
    }

    private Expression(Func<object?> argument)
    {
        this._argument = argument;
    }

    public IDictionary<string, object?> Parameters => this._expression?.Parameters ?? new Dictionary<string, object?>();

    public event EvaluateFunctionHandler? EvaluateFunction;

    public event EvaluateParameterHandler? EvaluateParameter;

    public object? Evaluate()
    {
        try
        {
            return this._argument != null ? this._argument() : this._expression!.Evaluate();
        }
        catch (NCalcException ex)
        {
            throw new EvaluationException(ex.Message, ex);
        }
    }

    private void OnEvaluateParameter(string name, ParameterEventArgs e)
    {
        if (this._expression!.Parameters.TryGetValue(name, out var value))
        {
            e.Result = value;
            return;
        }

        var args = new ParameterArgs();
        this.EvaluateParameter?.Invoke(name, args);
        if (args.HasResult)
        {
            e.Result = args.Result;
        }
    }

    private void OnEvaluateFunction(string name, FunctionEventArgs e)
    {
        if (this.EvaluateFunction == null)
        {
            return;
        }

        var data = e.Parameters;
        var args = new FunctionArgs
        {
            Parameters = Enumerable.Range(0, data.Count).Select(i => new Expression(() => data.Evaluate(i))).ToArray(),
        };
        this.EvaluateFunction(name, args);
        if (args.HasResult)
        {
            e.Result = args.Result;
        }
    }
}

/// <summary>The arguments of a function call and the result its handler gives.</summary>
public class FunctionArgs : EventArgs
{
    private object? _result;

    public Expression[] Parameters { get; set; } = [];

    public bool HasResult { get; set; }

    public object? Result
    {
        get => this._result;
        set
        {
            this._result = value;
            this.HasResult = true;
        }
    }
}

/// <summary>The value a parameter handler gives.</summary>
public class ParameterArgs : EventArgs
{
    private object? _result;

    public bool HasResult { get; set; }

    public object? Result
    {
        get => this._result;
        set
        {
            this._result = value;
            this.HasResult = true;
        }
    }
}

/// <summary>An expression that does not parse or cannot be evaluated.</summary>
public class EvaluationException : Exception
{
    public EvaluationException(string message, Exception? innerException = null) : base(message, innerException)
    {
    }
}
