using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welletec.Plm.Common.Mapping;

namespace Welletec.Plm.Common.Extensions;

public static class EnumerableExtensions
{
    public static HashSet<TResult> ToHashSet<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
    {
        return new HashSet<TResult>(source.Select(selector));
    }

    public static HashSet<TResult> ToHashSet<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector, IEqualityComparer<TResult> comparer)
    {
        return new HashSet<TResult>(source.Select(selector), comparer);
    }

    public static TResult[] ToArray<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
    {
        return source.Select(selector).ToArray();
    }

    /// <summary>
    /// The selector receives the zero-based position of each element.
    /// </summary>
    public static TResult[] ToArray<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, TResult> selector)
    {
        return source.Select(selector).ToArray();
    }
    
    public static List<TResult> ToList<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, TResult> selector)
    {
        return source.Select(selector).ToList();
    }

    public static List<TResult> ToList<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, int, TResult> selector)
    {
        return source.Select(selector).ToList();
    }

    /// <summary>
    /// Constraints are off on the owning DataSet, so Load does not throw on keys or non-null
    /// columns implied by the reader's schema.
    /// </summary>
    public static DataTable ToTable<T>(this IEnumerable<T> source)
    {
        var table = new DataSet {EnforceConstraints = false}.Tables.Add();
        table.Load(EnumerableReader.Create(source));

        // Load can carry read-only flags over from the reader's schema; they are cleared so rows
        // can be edited later.
        foreach (DataColumn column in table.Columns)
            column.ReadOnly = false;

        return table;
    }

    /// <summary>
    /// The same as <see cref="Enumerable.ToDictionary{TSource,TKey}(System.Collections.Generic.IEnumerable{TSource},System.Func{TSource,TKey})"/>
    /// but ignore duplicate keys.
    /// </summary>
    /// <typeparam name="TSource"></typeparam>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TElement"></typeparam>
    /// <param name="source"></param>
    /// <param name="keySelector"></param>
    /// <param name="elementSelector"></param>
    /// <returns></returns>
    public static Dictionary<TKey, TElement> ToDictionaryIgnoreDuplicates<TSource, TKey, TElement>(
        this IEnumerable<TSource> source, 
        Func<TSource, TKey> keySelector, 
        Func<TSource, TElement> elementSelector)
    {
        // A null comparer makes the dictionary use the default equality comparer for TKey.
        return ToDictionaryIgnoreDuplicates(source, keySelector, elementSelector, null);
    }

    /// <summary>
    /// The same as <see cref="Enumerable.ToDictionary{TSource,TKey}(System.Collections.Generic.IEnumerable{TSource},System.Func{TSource,TKey})"/> 
    /// but ignore duplicate keys.
    /// </summary>
    /// <typeparam name="TSource"></typeparam>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TElement"></typeparam>
    /// <param name="source"></param>
    /// <param name="keySelector"></param>
    /// <param name="elementSelector"></param>
    /// <param name="comparer"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    public static Dictionary<TKey, TElement> ToDictionaryIgnoreDuplicates<TSource, TKey, TElement>(
        this IEnumerable<TSource> source, 
        Func<TSource, TKey> keySelector, 
        Func<TSource, TElement> elementSelector, 
        IEqualityComparer<TKey> comparer)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));
        if (keySelector == null)
            throw new ArgumentNullException(nameof(keySelector));
        if (elementSelector == null)
            throw new ArgumentNullException(nameof(elementSelector));

        var d = new Dictionary<TKey, TElement>(comparer);

        foreach (var item in source)
        {
            var key = keySelector(item);
            // The first occurrence of a key wins, and elementSelector is never called for later
            // duplicates: keys a, b, a keep the first a. A null key makes ContainsKey throw
            // ArgumentNullException.
            if (!d.ContainsKey(key))
                d.Add(key, elementSelector(item));
        }

        return d;
    }

    /// <summary>
    /// Выполняет разбиение переданной коллекции на коллекции с указанным размером.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <param name="size"></param>
    /// <returns></returns>
    public static IEnumerable<List<T>> Batch<T>(this IEnumerable<T> source, int size)
    {
        List<T>? batch = null;
        foreach (var item in source)
        {
            batch ??= new List<T>(size);
            batch.Add(item);
            if (batch.Count >= size)
            {
                yield return batch;
                // Resetting to null gives every batch its own list, so callers may keep them. It
                // also prevents an empty trailing batch.
                batch = null;
            }
        }

        if (batch?.Count > 0) yield return batch;
    }

    /// <summary>
    ///  Возвращает <c>Empty</c> если источник - <c>null</c>, в противном случае возвращает источник.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <returns></returns>
    public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
    {
        return source ?? Enumerable.Empty<T>();
    }

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
    {
        return source == null || !source.Any();
    }

    public static bool IsNullOrEmpty(this IEnumerable source)
    {
        // Binds to the non-generic Any below, which needs only IEnumerable.
        return source == null || !source.Any();
    }

    /// <summary>
    /// Any для IEnumerable.
    /// Перекрывается Linq.Any, даже если метод вызывается так: ((IEnumerable)source).Any() - вызывается Linq.Any.
    /// Следует учесть, что Linq.Any перекрывает механизм. Если есть необходимость имется обращаться по точному типу,
    /// следует вызывать метод <c>EnumerableExtensions.Any(IEnumerable source)</c>.
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static bool Any(this IEnumerable source)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        IEnumerator? enumerator = null;
        try
        {
            enumerator = source.GetEnumerator();
            return enumerator.MoveNext();
        }
        finally
        {
            (enumerator as IDisposable)?.Dispose();
        }
    }

    public static bool AnyAndNotNull<T>(this IEnumerable<T>? source)
    {
        return source != null && source.Any();
    }

    public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> source)
    {
        return source ?? Enumerable.Empty<T>();
    }

    /// <summary>
    /// Being an iterator, the null check runs at the first MoveNext, not at the call. A null tail
    /// array counts as empty.
    /// </summary>
    public static IEnumerable<T> Concat<T>(this IEnumerable<T> source, T item, params T[] tail)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        foreach (var e in source)
            yield return e;

        yield return item;
        var others = tail.EmptyIfNull();
        foreach (var e in others)
            yield return e;
    }

    /// <summary>
    /// AsSequence(1, 2, 3) yields 1, 2, 3.
    /// </summary>
    public static IEnumerable<T> AsSequence<T>(T head, params T[] tail)
    {
        return Enumerable.Empty<T>().Concat(head, tail);
    }

    public static IEnumerable<T> WhereNot<T>(this IEnumerable<T> source, Predicate<T> exclusionPredicate)
    {
        return source.Where(x => !exclusionPredicate(x));
    }

    /// <summary>
    /// Статический метод, который разделяет коллекцию на две по условию.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <param name="predicate"></param>
    /// <returns></returns>
    public static (List<T> Trues, List<T> Falses) Partition<T>(this IEnumerable<T> source, Func<T, bool> predicate)
    {
        var trues = new List<T>();
        var falses = new List<T>();
        
        // Source is read once, and both lists keep the source order.
        foreach (var item in source)
        {
            if (predicate(item))
                trues.Add(item);
            else
                falses.Add(item);
        }

        return (trues, falses);
    }

    /// <summary>
    /// Статический метод, разделяющий последовательность на первый элемент и хвост последовательности
    /// </summary>
    /// <typeparam name="TElement"></typeparam>
    /// <param name="source"></param>
    /// <param name="head"></param>
    /// <param name="tail"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public static void Deconstruct<TElement>(this IEnumerable<TElement> source, out TElement head, out IEnumerable<TElement> tail)
    {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        // head is read now, while tail re-enumerates source from the start when consumed. Source
        // must therefore give the same order on every pass. An empty source gives default and an
        // empty tail.
        head = source.FirstOrDefault();
        tail = source.Skip(1);
    }
    
    /// <summary>
    /// Статический метод, разделяющий последовательность на первый и второй элемент и хвост последовательности
    /// </summary>
    /// <typeparam name="TElement"></typeparam>
    /// <param name="source"></param>
    /// <param name="item0"></param>
    /// <param name="item1"></param>
    /// <param name="tail"></param>
    public static void Deconstruct<TElement>(this IEnumerable<TElement> source, out TElement item0, out TElement item1, out IEnumerable<TElement> tail)
    {
        // Each level wraps another Skip(1); missing items come out as default. Example: [1] gives
        // item0 1, item1 default and an empty tail.
        Deconstruct(source, out item0, out var tempTail);
        Deconstruct(tempTail, out item1, out tail);
    }
    
    /// <summary>
    /// Статический метод, разделяющий последовательность на первый, второй и третий  элемент и хвост последовательности 
    /// </summary>
    /// <typeparam name="TElement"></typeparam>
    /// <param name="source"></param>
    /// <param name="item0"></param>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <param name="tail"></param>
    public static void Deconstruct<TElement>(this IEnumerable<TElement> source, out TElement item0, out TElement item1, out TElement item2, out IEnumerable<TElement> tail)
    {
        Deconstruct(source, out item0, out item1, out var tempTail);
        Deconstruct(tempTail, out item2, out tail);
    }

    /// <summary>
    /// Статический метод, разделяющий последовательность на первый, второй, третий и четвертый элемент и хвост последовательности 
    /// </summary>
    /// <typeparam name="TElement"></typeparam>
    /// <param name="source"></param>
    /// <param name="item0"></param>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <param name="item3"></param>
    /// <param name="tail"></param>
    public static void Deconstruct<TElement>(this IEnumerable<TElement> source, out TElement item0, out TElement item1, out TElement item2, out TElement item3, out IEnumerable<TElement> tail)
    {
        Deconstruct(source, out item0, out item1, out item2, out var tempTail);
        Deconstruct(tempTail, out item3, out tail);
    }
    
    /// <summary>
    /// Статический метод, разделяющий последовательность на первый, второй, третий, четвертый  и пятый элемент и хвост последовательности 
    /// </summary>
    /// <typeparam name="TElement"></typeparam>
    /// <param name="source"></param>
    /// <param name="item0"></param>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <param name="item3"></param>
    /// <param name="item4"></param>
    /// <param name="tail"></param>
    public static void Deconstruct<TElement>(this IEnumerable<TElement> source, out TElement item0, out TElement item1, out TElement item2, out TElement item3, out TElement item4, 
        out IEnumerable<TElement> tail)
    {
        Deconstruct(source, out item0, out item1, out item2, out item3, out var tempTail);
        Deconstruct(tempTail, out item4, out tail);
    }

    /// <summary>
    /// Статический метод, возвращающий максимальный элемент последовательности по заданному селектору.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TResult"></typeparam>
    /// <param name="source"></param>
    /// <param name="selector"></param>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    public static T MaxBy<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        where TResult : IComparable<TResult>
    {
        var isFirst = true;
        var result = default(T);
        var currentKey = default(TResult);

        foreach (var item in source)
        {
            var key = selector(item);
            // Strict '>' keeps the earliest of equal keys. The first item is taken without
            // comparing, so its key is never compared with default.
            if (isFirst || key.CompareTo(currentKey) > 0)
            {
                isFirst = false;
                result = item;
                currentKey = key;
            }
        }

        // An empty source throws InvalidOperationException instead of returning default.
        if (isFirst)
            throw new InvalidOperationException();

        return result;
    }
}
