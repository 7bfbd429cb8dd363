/*
 * Extension methods that fill an ObservableCollection or a SortedObservableCollection one item at
 * a time. The insertion helpers keep a list ordered by scanning from the front and inserting
 * before the first element that sorts after the new item, appending when none does. This keeps the
 * order only if the list was already ordered, and each Add or Insert raises its own change
 * notification.
 */
namespace Welletec.Measurements.AUI;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welletec.Collections;

internal static class ObservableCollectionExtensions
{
    public static void Add<T>(this ObservableCollection<T> collection, T item, Comparison<T> comparison)
    {
        if (collection.Count == 0)
        {
            collection.Add(item);
            return;
        }
        
        var added = true;
        
        for (var i = 0; i < collection.Count; i++)
        {
            // Equal items are passed over, so a new item lands after its equals: inserting 3 into
            // [1, 3, 5] gives [1, 3, 3, 5].
            if (comparison(collection[i], item) >= 1)
            {
                collection.Insert(i, item);
                added = false;
                break;
            }
        }

        if (added)
            collection.Add(item);
    }

    /// <summary>
    /// Adds the items in source order, without any sorting.
    /// </summary>
    public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }

    public static void AddRange<T>(this SortedObservableCollection<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            collection.Add(item);
        }
    }
    
    //добавление с сортировкой по названию
    public static void AddWithSorting<T>(this ObservableCollection<T> collection, T item)
    {
        if (collection.Count == 0)
        {
            collection.Add(item);
            return;
        }

        var nature = item as NatureVM;

        // Natures are compared only with other NatureVM entries by ordinal Name, so other item
        // types in the list are skipped, and uppercase sorts before lowercase ("Zinc" before
        // "argon").
        if (nature is not null)
        {
            var added = true;

            for (var i = 0; i < collection.Count; i++)
            {
                if (collection[i] is NatureVM collectionItem)
                {
                    if (string.Compare(collectionItem.Name, nature.Name, StringComparison.Ordinal) >= 1)
                    {
                        collection.Insert(i, item);
                        added = false;
                        break;
                    }
                }
            }

            if (added)
            {
                collection.Add(item);
            }
        }
        else   
        {
            // Units follow the same scan by Name; items that are neither NatureVM nor UnitVM are
            // simply appended.
            if (item is UnitVM unit)
            {
                var added = true;

                for (var i = 0; i < collection.Count; i++)
                {
                    if (collection[i] is UnitVM collectionItem)
                    {
                        if (string.Compare(collectionItem.Name, unit.Name, StringComparison.Ordinal) >= 1)
                        {
                            collection.Insert(i, item);
                            added = false;
                            break;
                        }
                    }
                }

                if (added)
                {
                    collection.Add(item);
                }
            }
            else
                collection.Add(item);
        }
    }
}
