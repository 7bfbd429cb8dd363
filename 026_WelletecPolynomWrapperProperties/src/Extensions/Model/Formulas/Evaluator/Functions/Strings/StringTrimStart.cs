/*
 * Formula function that trims the start of a string in one of three modes, chosen by the optional
 * second argument. Without it, leading white space is removed. A string argument is treated as a
 * set of characters, and a string array or other IEnumerable<string> is treated as a list of
 * prefixes removed repeatedly. A value that converts to null returns null.
 */
using Welletec.Polynom.Calc;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Удаляет из поданной в нее строки все начальные пробелы. 
    /// </summary>
    internal sealed class StringTrimStart : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringTrimStart(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 1, 2, _registry);

            var str = args.Parameters[0].Evaluate().ToStr(_registry);
            if (str == null)
            {
                args.Result = null;
                return;
            }

            if (args.Parameters.Length == 2)
            {
                var value = args.Parameters[1].Evaluate();
                // Each character of the string is trimmed independently of order. Example: "-+-x"
                // with "-+" gives "x".
                if (value is string trimSingle)
                {
                    args.Result = str.TrimStart(trimSingle.ToCharArray());
                    return;
                }

                // Проверяем массив строк и параметр IEnumerable<string>
                if ((value is string[] trimStartStr || (value is IEnumerable<string> trimStartEnumerable && (trimStartStr = trimStartEnumerable.ToArray()) != null)) && trimStartStr != null)
                {
                    var trimmed = true;
                    // After each removal the scan restarts from the first prefix, and it ends when
                    // a full pass removes nothing or the string is empty. Empty prefixes are
                    // skipped because they would match forever. StartsWith here uses the current
                    // culture. Example: "tmp_old_x" with "old_" and "tmp_" gives "x".
                    while (trimmed && str.Length != 0)
                    {
                        trimmed = false;
                        foreach (var trimmer in trimStartStr)
                        {
                            if (trimmer.Length == 0)
                                continue;

                            if (str.StartsWith(trimmer))
                            {
                                str = str[trimmer.Length..];
                                trimmed = true;
                                break; // выходим из цикла по trimmers, чтобы начать заново
                            }
                        }
                    }
                }
                args.Result = str;
                return;
            }
            args.Result = str.TrimStart();
        }
    }
}
