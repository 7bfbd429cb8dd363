/*
 * Models selectable repository items and distributions. RepoComponentList holds RepoComponent
 * entries and answers queries on their Selected and Enabled flags, returning its lists and joined
 * strings ordered by Index rather than by list position. DebRepoDistribution pairs one
 * RepoComponent for the distribution itself with separate lists of architectures and components.
 * DebRepoMetadata is a list of those distributions, and DebRepoDistribution is also the type of
 * LinuxDebRepositorySource.SourceDistribution. SortIndex renumbers Index by key, so calling it
 * changes the order that every other query returns.
 */
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.RepoSettings
{
    public class RepoComponentList : List<RepoComponent>
    {
        /// <summary>
        /// Список ключей для выбранных и разрешенных элементов.
        /// </summary>
        /// <param name="enabledOnly">Фильтр разрешенных элементов.</param>
        /// <param name="noEmpty">Вернуть все элементы, если ни один не выбран.</param>
        /// <returns></returns>
        public List<string> SelectedKeyList(bool enabledOnly = true, bool noEmpty = false)
        {
            // With enabledOnly an item must be both selected and enabled. For example, a (Index 2,
            // selected, enabled), b (Index 1, selected, disabled) and c (Index 3, selected,
            // enabled) give [a, c].
            if (enabledOnly)
            {
                List<string>? list = this.Where(comp => comp.Selected && comp.Enabled)
                    .OrderBy(cmp => cmp.Index)
                    .Select(comp => comp.Key)?.ToList();
                if (list == null)
                {
                    if (!noEmpty)
                        return new List<string>();
                    else
                        list = KeyList(true);
                }
                return list;
            }
            else
            {
                // Without the enabled filter every selected item counts, so the same example gives
                // [b, a, c].
                List<string>? list = this.Where(comp => comp.Selected)
                    .OrderBy(cmp => cmp.Index)
                    .Select(comp => comp.Key)?.ToList();
                if (list == null)
                {
                    if (!noEmpty)
                        return new List<string>();
                    else
                        list = KeyList(false);
                }
                return list;
            }
        }

        /// <summary>
        /// Список всех ключей для всех разрешенных элементов.
        /// </summary>
        /// <param name="enabledOnly">Фильтр разрешенных элементов.</param>
        /// <returns></returns>
        public List<string> KeyList(bool enabledOnly = true)
        {
            if (enabledOnly)
            {
                // Items are ordered by Index, not by list position, so keys follow the numbering
                // that SortIndex or the caller assigned.
                List<string>? list = this.Where(comp => comp.Enabled)
                    .OrderBy(cmp => cmp.Index)
                    .Select(comp => comp.Key)?.ToList();
                if (list == null)
                {
                    list = new List<string>();
                }
                return list;
            }
            else
            {
                // All keys regardless of flags, in Index order.
                List<string>? list = this.OrderBy(cmp => cmp.Index).Select(comp => comp.Key)?.ToList();
                if (list == null)
                {
                    list = new List<string>();
                }
                return list;
            }
        }

        /// <summary>
        /// Keeps only keys that also appear in expectedKeys, but returns them in this list's Index
        /// order rather than the order of expectedKeys. For example, expectedKeys [c, a] with
        /// a.Index 1 and c.Index 3 yields [a, c]. Expected keys absent from the list are dropped.
        /// </summary>
        public List<string> ExpectedKeyList(string[] expectedKeys, bool enabledOnly = true)
        {
            if (enabledOnly)
            {
                List<string>? list = this.Where(comp => comp.Enabled && expectedKeys.Contains(comp.Key))
                    .OrderBy(cmp => cmp.Index)
                    .Select(comp => comp.Key)?.ToList();
                if (list == null)
                {
                    list = new List<string>();
                }
                return list;
            }
            else
            {
                List<string>? list = this.Where(comp => expectedKeys.Contains(comp.Key))
                .OrderBy(cmp => cmp.Index)
                .Select(comp => comp.Key)?.ToList();
                if (list == null)
                {
                    list = new List<string>();
                }
                return list;
            }
        }

        /// <summary>
        /// Проверка наличия неразрешенных выборов.
        /// </summary>
        /// <returns></returns>
        public bool Enabled()
        {
            // True when no item is selected while disabled, so an empty list, or one with nothing
            // selected, yields true.
            return !this.Any(comp => comp.Selected && !comp.Enabled);
        }

        /// <summary>
        /// Список строковых значений выбранных, но не разрешенных элементов.
        /// </summary>
        /// <returns></returns>
        public string Unavailable(string prefix, string singular = "недоступен", string plural = "недоступны")
        {
            string result = "";
            if (this.Where(comp => comp.Selected && !comp.Enabled).Count() > 0)
            {
                this.Where(comp => comp.Selected && !comp.Enabled).OrderBy(cmp => cmp.Index).ToList().ForEach(cmp =>
                {
                    // Appends each selected-but-disabled item as the prefix plus its Value,
                    // comma-separated in Index order. Trim removes the leading space when the
                    // prefix is empty, so prefix "" and Value "x" give "x".
                    result += (result.Empty() ? "" : ", ") + (prefix + " " + cmp.Value).Trim();
                });
                // The plural word is used when two or more items are selected but disabled,
                // otherwise the singular. With none, nothing is appended and the result stays
                // empty.
                if (this.Where(comp => comp.Selected && !comp.Enabled).Count() > 1)
                    result += plural;
                else
                    result += singular;
            }
            return result;
        }

        /// <summary>
        /// Строка ключей выбранных элементов.
        /// </summary>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public string SelectedKeys(string delimiter)
        {
            // Joins the keys of selected items in Index order, ignoring Enabled; with nothing
            // selected, string.Join gives an empty string.
            return string.Join(delimiter, this.Where(comp => comp.Selected)
                   .OrderBy(cmp => cmp.Index)
                   .Select(comp => comp.Key)) ?? "";
        }

        public string SelectedValues(string delimiter)
        {
            // Same as SelectedKeys, but joins each selected item's display Value instead of its
            // Key.
            return string.Join(delimiter, this.Where(comp => comp.Selected)
                           .OrderBy(cmp => cmp.Index)
                           .Select(comp => comp.Value)) ?? "";
        }

        public void SortIndex()
        {
            // Renumbers Index from 1 in key order using the default string comparer, overwriting
            // any earlier numbering. For example, keys b, a, c become a=1, b=2, c=3.
            int i = 1;
            foreach (var cmp in this.OrderBy(cmp => cmp.Key))
            {
                cmp.Index = i++;
            }
        }

        public List<RepoComponent> Get()
        {
            // Returns a new list sorted by Index. The items are the same objects, so changing them
            // also changes this list's entries.
            return this.OrderBy(comp => comp.Index).ToList();
        }

        public List<RepoComponent> Selected()
        {
            // Selected items only, ignoring Enabled, as a new list in Index order.
            return this.Where(comp => comp.Selected).OrderBy(comp => comp.Index).ToList();
        }
    }

    public class DebRepoDistribution
    {
        /// <summary>
        /// Wraps the distribution's own key, value, index, description and flags in a single
        /// RepoComponent. The architecture and component lists start empty.
        /// </summary>
        public DebRepoDistribution(string dist, string value, int idx = 0, string desc = "", bool enabled = false, bool selected = false)
        {
            Distribution = new RepoComponent(dist, value, idx, desc, enabled, selected);
        }

        public DebRepoDistribution(DebRepoDistribution source)
        {
            // Copies only the distribution item; Copy adds the architecture and component lists
            // afterwards.
            Distribution = source.Distribution.Copy();
        }

        public RepoComponent Distribution { get; set; }
        public RepoComponentList Architectures { get; set; } = new RepoComponentList();
        public RepoComponentList Components { get; set; } = new RepoComponentList();

        public DebRepoDistribution Copy()
        {
            // Builds the copy in two steps. The copy constructor duplicates Distribution, then
            // each architecture and component goes through RepoComponent.Copy into the copy's own
            // lists, so adding or removing entries in the copy leaves this instance's lists
            // unchanged.
            DebRepoDistribution copy = new DebRepoDistribution(this);
            this.Architectures.ForEach(arch => copy.Architectures.Add(arch.Copy()));
            this.Components.ForEach(comp => copy.Components.Add(comp.Copy()));
            return copy;
        }

        public override string ToString()
        {
            // Shows Value when it has text, and falls back to Key otherwise.
            return string.IsNullOrEmpty(Distribution.Value) ? Distribution.Key : Distribution.Value;
        }
    }

    public class DebRepoMetadata : List<DebRepoDistribution>
    {
        public bool Ready { get; set; }

        public void RemoveDistribution(string distrib)
        {
            // Removes every distribution whose key matches. string.Equals here is ordinal and
            // case-sensitive, so "Focal" does not remove "focal".
            RemoveAll(dist => dist.Distribution.Key.Equals(distrib));
        }

        public string Info()
        {
            string result = "";

            foreach (var dist in this)
            {
                // Each distribution starts on a new line with its key and + or - for Enabled; a
                // null Distribution prints an empty key and -.
                result += $"\nДистрибутив: {dist.Distribution?.Key ?? ""} {(dist.Distribution?.Enabled ?? false ? "+" : "-")} ";

                result += " Архитектуры:";
                // Architectures and components are listed in list order, not Index order, each
                // marked + when selected and - otherwise.
                dist.Architectures.ForEach(arch => result += " " + arch.Key + (arch.Selected ? "+" : "-"));

                result += " Компоненты:";
                dist.Components.ForEach(comp => result += " " + comp.Key + (comp.Selected ? "+" : "-"));
            }

            return result;
        }

    }
}
