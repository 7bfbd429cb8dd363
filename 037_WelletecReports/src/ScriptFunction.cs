/*
 * Models one editable script method: a name, a return type, a typed argument list, a body and a
 * group name, owned by another stateful element. The Body, Arguments, Name, ReturnType and
 * GroupName setters each run AvailabilityChecker.Check, store the new value and set the state to
 * Changed, which OnStateChangedOverride forwards to the owner. Name, ReturnType and Arguments also
 * rebuild the cached Signature string and are refused on system functions. New names must pass a
 * regex, a reserved-word list and the ValidateScriptFunctionName event before they are accepted.
 */
namespace Welletec.Reports;

/// <summary>
/// Скрипт (метод).
/// </summary>
public class ScriptFunction : StatefulElement
{
    /// <summary>
    /// Each entry is a (type, name) pair; the name in Item2 is what the duplicate check and
    /// GetArgumentsNames use.
    /// </summary>
    private readonly List<Tuple<string, string>> _Arguments;
    private string _Name;
    private string _Body;
    private string _ReturnType;
    private string _GroupName;

    /// <summary>
    /// A newly created function starts in the New state, unlike one loaded from a model, which
    /// starts as Normal.
    /// </summary>
    internal ScriptFunction(string name, StatefulElement owner) : base(StatefulElementState.New)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new ArgumentException("Value cannot be null or whitespace.", nameof(name));

        if (owner == null)
            throw new ArgumentNullException(nameof(owner));

        // This runs before _Name is assigned, so the event args carry a null old name, and a
        // freshly built instance has no event handlers yet; only the regex and reserved-word
        // checks take effect here.
        ValidateFunctionName(name);
        _Arguments = new List<Tuple<string, string>>();

        Id = Guid.NewGuid();
        _Name = name;
        _Body = string.Empty;
        _ReturnType = string.Empty;
        _GroupName = string.Empty;

        Owner = owner;
        FormatSignature();
    }

    internal ScriptFunction(DataModels.ScriptFunction data, StatefulElement owner) : base(StatefulElementState.Normal)
    {
        if (data == null)
            throw new ArgumentNullException(nameof(data));

        if (owner == null)
            throw new ArgumentNullException(nameof(owner));

        // Loaded values are taken as they are: no name validation runs, and IsSystem comes from
        // the model.
        _Arguments = data.Arguments;
        Id = data.Id;
        _Name = data.Name;
        _Body = data.Body;
        _ReturnType = data.ReturnType;
        _GroupName = data.GroupName;

        Owner = owner;
        IsSystem = data.IsSystem;
        FormatSignature();
    }

    /// <summary>
    /// Уникальный идентификатор. При инициализации присваивается новый уникальный идентификатор.
    /// </summary>
    public Guid Id { get; }

    /// <summary>
    /// Код скрипта.
    /// </summary>
    public string Body
    {
        get => _Body;
        set
        {
            AvailabilityChecker.Check(this);
            if (_Body == value)
                return;
            // A null body is stored as an empty string.
            _Body = value ?? string.Empty;
            SetState(StatefulElementState.Changed);
        }
    }

    /// <summary>
    /// Родительская сущность (шаблон заливки объекта, запрос истчоника данных).
    /// </summary>
    public StatefulElement Owner { get; }

    /// <summary>
    /// Сигнатура метода (возвращаемый тип, имя, аргументы).
    /// </summary>
    public string Signature { get; private set; }

    /// <summary>
    /// Строка, содержащая множество аргументов.
    /// </summary>
    public string Arguments
    {
        get => string.Join(", ", _Arguments.Select(item => item.Item1 + " " + item.Item2));
        set
        {
            AvailabilityChecker.Check(this);
            // System functions reject any argument change, including an empty one.
            if (IsSystem)
                throw new ElementIsSystemException();

            var args = new List<Tuple<string, string>>();
            if (!string.IsNullOrEmpty(value))
            {
                // Arguments are separated by a comma plus a space, and each must be exactly a type
                // and a name split by one space: "int a, string b" gives (int, a) and (string, b),
                // while "int a,string b" splits into three words and throws FormatException.
                var separateArgs = value.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var separateArg in separateArgs)
                {
                    var argDefPair = separateArg.Split(' ');
                    if (argDefPair.Length != 2)
                        throw new FormatException(Resources.InvalidScriptFunctionArgumentsString);

                    // Argument names must differ under an exact, case-sensitive comparison, so
                    // "int a, int A" is accepted but "int a, string a" throws.
                    if (args.Any(item => item.Item2 == argDefPair[1]))
                        throw new DuplicatedItemException(Resources.InvalidScriptFunctionArgumentsString);

                    args.Add(new(argDefPair[0], argDefPair[1]));
                }
            }
            // The existing list is replaced only after the whole string has parsed, so input that
            // fails leaves the old arguments untouched. Null or empty input clears them.
            _Arguments.Clear();
            _Arguments.AddRange(args);
            FormatSignature();
            SetState(StatefulElementState.Changed);
        }
    }

    /// <summary>
    /// Имя метода.
    /// </summary>
    public string Name
    {
        get => _Name;
        set
        {
            AvailabilityChecker.Check(this);
            // The system check comes before the equality check, so even assigning the current name
            // to a system function throws.
            if (IsSystem)
                throw new ElementIsSystemException();

            if (_Name == value)
                return;

            ValidateFunctionName(value);
            _Name = value;
            FormatSignature();
            SetState(StatefulElementState.Changed);
        }
    }

    /// <summary>
    /// Возвращаемый тип.
    /// </summary>
    public string ReturnType
    {
        get => _ReturnType;
        set
        {
            AvailabilityChecker.Check(this);
            if (IsSystem)
                throw new ElementIsSystemException();

            if (_ReturnType == value)
                return;

            _ReturnType = value;
            FormatSignature();
            SetState(StatefulElementState.Changed);
        }
    }

    /// <summary>
    /// Функция является системной.
    /// </summary>
    public bool IsSystem { get; set; }

    /// <summary>
    /// Функция не содержит инструкций.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return (string.IsNullOrWhiteSpace(_Body) || (_Body.StartsWith("/*") && _Body.EndsWith("*/"))
                || _Body.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).All(item => item.Trim().StartsWith("//")));
        }
    }

    /// <summary>
    /// Категория (имя группы).
    /// </summary>
    public string GroupName
    {
        get => _GroupName;
        set
        {
            AvailabilityChecker.Check(this);
            // GroupName is not part of the signature, so no FormatSignature call is needed.
            if (_GroupName == value)
                return;
            _GroupName = value;
            SetState(StatefulElementState.Changed);
        }
    }

    /// <summary>
    /// Lets outside code veto a new name: a handler sets IsValid to false and fills ErrorMessage,
    /// and ValidateFunctionName then throws that message as InvalidNameException.
    /// </summary>
    public event EventHandler<ScriptFunctionNameValidateEventArgs> ValidateScriptFunctionName;

    /// <summary>
    /// Получить имена аргументов.
    /// </summary>
    /// <returns><see cref="IEnumerable{String}"/> имен аргументов.</returns>
    public IEnumerable<string> GetArgumentsNames()
    {
        // The projection is lazy over the live list, so enumerating it later reflects argument
        // edits made in between.
        return _Arguments.Select(argument => argument.Item2);
    }

    internal DataModels.ScriptFunction ToDataModel()
    {
        return new()
        {
            Id = Id,
            Name = _Name,
            Arguments = _Arguments,
            ReturnType = ReturnType,
            Body = _Body,
            IsSystem = IsSystem,
            GroupName = GroupName
        };
    }

    internal void ValidateFunctionName(string name)
    {
        // The checks run in order, format regex, then reserved names ignoring case, then event
        // handlers, and the first failure throws.
        if (!Globals.FunctionNameRegex.IsMatch(name))
            throw new InvalidNameException(Welletec.Resources.NameDoesNotMatchRequiredFormat, Resources.RequiedModelElementNameFormatDescription);
        if (Globals.ProhibitedFunctionNames.Contains(name, StringComparer.OrdinalIgnoreCase))
            throw new InvalidNameException(Resources.TheUseOfThisNameIsNotAllowed, Resources.ReservedWordsCannotBeUsedAsNames);
        var e = new ScriptFunctionNameValidateEventArgs(_Name, name);
        RaiseValidateScriptFunctionName(e);
        if (!e.IsValid)
            throw new InvalidNameException(e.ErrorMessage);
    }

    protected override void OnStateChangedOverride()
    {
        // Only Changed is forwarded, so an edit here marks the owner as changed as well.
        if (State == StatefulElementState.Changed)
        {
            Owner.SetState(StatefulElementState.Changed);
        }
    }

    private void FormatSignature()
    {
        // An empty return type is shown as void: ReturnType "", Name "Run" and no arguments give
        // "void Run()", and with the argument (int a) the result is "void Run(int a)".
        var returnType = !string.IsNullOrEmpty(_ReturnType) ? _ReturnType : "void";
        if (_Arguments.Any())
        {
            var args = string.Join(", ", _Arguments.Select(item => item.Item1 + " " + item.Item2));
            // string.Intern returns the pooled instance, so equal signatures share one string
            // object.
            Signature = string.Intern($"{returnType} {_Name}({args})");
        }
        else
        {
            Signature = string.Intern(returnType + " " + _Name + "()");
        }
    }

    private void RaiseValidateScriptFunctionName(ScriptFunctionNameValidateEventArgs args)
    {
        ValidateScriptFunctionName?.Invoke(this, args);
    }
}
