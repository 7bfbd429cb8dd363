/*
 * Formula function that joins a collection's elements into one string. Each element is converted
 * through ToStr, and the separator goes between neighbours. A null or non-enumerable first
 * argument gives null, and an empty collection gives an empty string.
 */
using Welletec.Polynom.Calc;
using System.Collections;
using System.Text;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator.Functions.Strings
{
    /// <summary>
    /// Соединяет все элементы коллекции дополнив их разделителем, либо возвращает <see langword="null"/>, если коллекция <see langword="null"/>.
    /// </summary>
    internal sealed class StringJoin : IEvaluator
    {
        private readonly PropertiesModelRegistry _registry;
        public StringJoin(PropertiesModelRegistry registry)
        {
            _registry = registry;
        }

        public void Evaluate(string name, FunctionArgs args)
        {
            args.CheckFunctionParametersCount(name, 2, _registry);

            var collection = args.Parameters[0].Evaluate() as IEnumerable;
            var separator = args.Parameters[1].Evaluate().ToStr(_registry);
            if (collection == null)
            {
                args.Result = null;
                return;
            }

            // A null separator becomes empty, so elements are then concatenated directly.
            if (string.IsNullOrEmpty(separator))
                separator = string.Empty;

            // OfType<object> drops null elements before joining, so null items add neither text
            // nor a separator.
            var items = collection.OfType<object>().ToArray();
            if (items.Length == 0)
            {
                args.Result = string.Empty;
                return;
            }

            var sb = new StringBuilder();

            var str = items[0].ToStr(_registry);
            if (str != null)
                sb.Append(str);

            // The separator is appended before every element after the first, even when that
            // element converts to null. Example: 1, 2, 3 with ", " gives "1, 2, 3".
            for (var i = 1; i < items.Length; i++)
            {
                sb.Append(separator);
                if (items[i] != null)
                {
                    str = items[i].ToStr(_registry);
                    if (str != null)
                        sb.Append(str);
                }
            }
            args.Result = sb.ToString();
        }
    }
}
