using System.Collections.Generic;

using Welletec.Extensions;

namespace Welletec
{
	/// <summary>
	///     Реализует методы логического сравнения строк.
	/// </summary>
	public class StringLogicalComparer : IComparer<string>
	{
		/// <summary>
		///     Выполняет логическое сравнение двух строк и возвращает целое число, которое указывает, находится ли первая строка
		///     перед второй, после второй или в той же последовательности.
		/// </summary>
		/// <param name="x">Первая сравниваемая строка.</param>
		/// <param name="y">Вторая сравниваемая строка.</param>
		/// <returns>
		///     Целочисленное знаковое значение, показывающее относительный порядок сравниваемых строк,
		///     как показано в нижеследующей таблице.
		///     <list type="table">
		///         <listheader>
		///             <term> Значение</term>
		///             <description> Условие</description>
		///         </listheader>
		///         <item>
		///             <term> Меньше нуля</term>
		///             <description> <paramref name="x" /> идет перед <paramref name="y" /> в порядке сортировки.</description>
		///         </item>
		///         <item>
		///             <term> Ноль</term>
		///             <description>
		///                 <paramref name="x" /> находится в той же позиции в порядке сортировки, что и
		///                 <paramref name="y" />.
		///             </description>
		///         </item>
		///         <item>
		///             <term> Больше нуля</term>
		///             <description> <paramref name="x" /> идет после <paramref name="y" /> в порядке сортировки.</description>
		///         </item>
		///     </list>
		/// </returns>
		public int Compare(string x, string y)
		{
			// The comparison is handed to the CompareLogical extension on x.
			return x.CompareLogical(y);
		}
	}
}
