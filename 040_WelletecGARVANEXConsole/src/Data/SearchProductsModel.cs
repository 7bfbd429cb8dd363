/*
 * Keeps a list of per-product search conditions, shows them as text, runs them against the
 * database and saves or restores them as JSON. UpdateFromDB filters the workspace's product list
 * by the owner flag and the OS into Products and hooks each product item's condition events. Those
 * handlers add or remove entries in Conditions and then call UpdateCriteria, which rebuilds
 * ResultsText and ShortInfo. Search runs each product's group of conditions through the engine and
 * merges the returned ids into Results with AND or OR. The Load and DeserializeOldy methods run
 * UpdateFromDB first, because they match saved conditions against the items in Products.
 */
namespace Welletec.GARVANEX.Console.Data
{
    using System.Text.Json;
    using Welletec.GARVANEX.Common;
    using Welletec.GARVANEX.Console.ConsoleCommon;
    using Welletec.GARVANEX.PGSQL;

    /// <summary>
    /// Класс - модель для работы на форме поиска Продуктов
    /// </summary>
    public class SearchProductsModel
    {
        /// <summary>
        /// Null when the constructor receives no logger factory.
        /// </summary>
        ILogger? logger;
        /// <summary>
        /// Database engine used for searches and for lazily loading a product's patches and
        /// features.
        /// </summary>
        private ConsolePGSQLEngine pgEngine;
        /// <summary>
        /// Backing field for SearchedOS. Null means products of every OS are kept.
        /// </summary>
        private OSEnum? searchedOS;
        /// <summary>
        /// Source of the full product list that UpdateFromDB filters into Products.
        /// </summary>
        private readonly WorkSpace workSpace;

        /// <summary>
        /// Уведомлять о добавлении/обновлении условий
        /// </summary>
        public event EventHandler ConditionsUpdatedNotify;

        /// <summary>
        /// Уведомлять об обновлении данных из БД
        /// </summary>
        public event EventHandler FromDBUpdatedNotify;

        /// <summary>
        /// Условия поиска
        /// </summary>
        public List<ProductConditions> Conditions { get; set; } = new List<ProductConditions>();
        /// <summary>
        /// Производить поиск продуктов, у которых установлены все заданные в условиях компоненты или хотя бы какой-либо из них
        /// </summary>
        public bool joinConditionsAND { get; set; }
        /// <summary>
        /// Список продуктов, по которым производится поиск
        /// </summary>
        public List<ProductTreeItem>? Products { get; set; }
        /// <summary>
        /// Список найденных по условиям продуктов
        /// </summary>
        public HashSet<int> Results { get; set; }
        /// <summary>
        /// Количество найденных продуктов
        /// </summary>
        public string ResultsCount { get; set; } = "";
        /// <summary>
        /// Текстовое описание критериев поиска
        /// </summary>
        public List<string> ResultsText = new();

        /// <summary>
        /// Дополнительные условия поиска
        /// </summary>
        public List<ProductTextCondition>? TextConditions { get; set; }
        /// <summary>
        /// Краткое описания условий
        /// </summary>
        public string ShortInfo = string.Empty;

        /// <summary>
        /// Backing field for WelletecOnly. It is set directly in the constructor, so no reload
        /// happens there.
        /// </summary>
        bool welletecOnly = false;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="workSpace">Рабочая область</param>
        /// <param name="pgEngine">БД</param>
        /// <param name="WelletecOnly">Только собственные продукты фирмы</param>
        /// <param name="os">ОС, фильтр для сканируемых продуктов: если null, то продукты всех ОС, иначе - заданной</param>
        /// <param name="loggerFactory">Фабрика логгера</param>
        public SearchProductsModel(WorkSpace workSpace, ConsolePGSQLEngine pgEngine, bool WelletecOnly, OSEnum? os, ILoggerFactory? loggerFactory)
        {
            // The constructor does not call UpdateFromDB, so Products stays null until
            // UpdateFromDB, Load or DeserializeOldy runs.
            this.pgEngine = pgEngine;
            this.workSpace = workSpace;
            welletecOnly = WelletecOnly;
            searchedOS = os;

            // Starts as an empty list, so callers can add to it without a null check.
            TextConditions = new();
            logger = loggerFactory?.CreateLogger<SearchProductsModel>();
        }

        /// <summary>
        /// Текстовое описание критериев поиска одной строкой
        /// </summary>
        public string SearchInfo
        {
            get
            {
                // Aggregate without a seed throws on an empty sequence, so the empty case returns
                // a fixed message instead. For example, ["Критерии поиска:", "  УСТАНОВЛЕНО A "]
                // becomes those two lines joined by one newline.
                if(ResultsText.Count == 0)
                    return "Критерии не заданы";
                else
                    return ResultsText.Aggregate((i, j) => i + "\n" + j).ToString();
            }
        }

        /// <summary>
        /// Производить поиск только по собственным продуктам фирмы
        /// </summary>
        public bool WelletecOnly
        {
            get
            {
                return welletecOnly;
            }
            set
            {
                // Only a real change reloads. UpdateFromDB is not awaited here, so the setter
                // returns once UpdateFromDB reaches its first await (Task.Yield), and Products is
                // rebuilt after that.
                if (welletecOnly != value)
                {
                    welletecOnly = value;
                    UpdateFromDB();
                }
            }
        }

        /// <summary>
        /// Производить поиск по продуктам ОС
        /// </summary>
        public OSEnum? SearchedOS
        {
            get
            {
                return searchedOS;
            }
            set
            {
                // Same pattern as WelletecOnly: only a changed value reloads, and the reload is
                // not awaited, so Products changes after the setter has returned.
                if (searchedOS != value)
                {
                    searchedOS = value;
                    UpdateFromDB();
                }
            }
        }

        /// <summary>
        /// Очистить условия поиска
        /// </summary>
        public void ClearConditions()
        {
            // Only the groups and the selection marks are cleared. ResultsText and Results keep
            // their old contents until UpdateCriteria or Search runs again.
            Conditions.Clear();
            if (Products != null)
            {
                // Only the top-level items in Products are visited here. Feature and patch nodes
                // under them are not deselected by this loop.
                foreach (ProductTreeItem p in Products)
                {
                    if (p.Selected)
                    {
                        p.Selected = false;
                    }
                }
            }

            // Cleared so the short description matches the now empty Conditions. ResultsText still
            // holds the old criteria until UpdateCriteria runs.
            ShortInfo = string.Empty;
        }

        /// <summary>
        /// Проверка заданы ли условия поиска
        /// </summary>
        /// <returns>Заданы ли</returns>
        public bool SearchConditionsDefined()
        {
            // Counts product groups, not single conditions, so a group with no Items still makes
            // this true.
            return Conditions.Count() > 0;
        }

        /// <summary>
        /// Количество заданных условий поиска
        /// </summary>
        /// <returns></returns>
        public int SearchConditionsCount()
        {
            // Adds up the items in every group. For example, groups holding 1 and 3 conditions
            // give 4.
            int result = 0;
            foreach (var pCond in Conditions)
            {
                result += pCond.Items.Count;
            }
            return result;
        }

        /// <summary>
        /// Обновить описание критериев поиска
        /// </summary>
        public void UpdateCriteria()
        {
            // Rebuilds the list from scratch, so repeated calls never duplicate lines. ShortInfo
            // is overwritten through the out argument at the same time.
            ResultsText.Clear();

            ResultsText.Add("Критерии поиска:");
            ResultsText.AddRange(GetCriteria(out ShortInfo));
        }

        /// <summary>
        /// Получить описание критериев поиска
        /// </summary>
        /// <returns></returns>
        public List<string> GetCriteria(out string shortInfo)
        {
            // Here shortInfo also serves as a "first line" flag. While it is empty, no join word
            // is written, so only the second and later lines start with И or ИЛИ.
            shortInfo = "";
            // This local list hides the field of the same name. The caller decides where the
            // returned lines go.
            List<string> ResultsText = new List<string>();

            // Example with AND: a product-only group for A with Set true, then a group with
            // feature F with Set false, gives "  УСТАНОВЛЕНО A " and " И НЕ УСТАНОВЛЕНО F ".
            string joinStr = joinConditionsAND ? "И" : "ИЛИ";

            if (Conditions.Count > 0)
            {
                foreach (var pCond in Conditions)
                {
                    // A group whose only item is a product condition is described by the group's
                    // FullName. In any other group, only the non-product items are listed, each by
                    // its own FullName. Groups with no items add nothing.
                    if (pCond.Items.Count == 1 &&
                        pCond.Items.Any(cond => cond.ComponentType == ProductComponentType.product))
                    {
                        ResultsText.Add($" {(shortInfo == "" ? "" : joinStr)} {(pCond.Items.First().Set ? "УСТАНОВЛЕНО" : "НЕ УСТАНОВЛЕНО")} {pCond.FullName} ");
                        shortInfo += $" {(shortInfo == "" ? "" : joinStr)} {(pCond.Items.First().Set ? "УСТ." : "НЕ УСТ.")} {pCond.FullName} ";
                    }
                    else if (pCond.Items.Any(cond => cond.ComponentType != ProductComponentType.product))
                    {
                        // A product item inside a mixed group is left out of the text. Only the
                        // feature and patch items of such a group appear.
                        foreach (Condition? cond in pCond.Items.Where(cond => cond.ComponentType != ProductComponentType.product).ToList())
                        {
                            ResultsText.Add($" {(shortInfo == "" ? "" : joinStr)} {(cond.Set ? "УСТАНОВЛЕНО" : "НЕ УСТАНОВЛЕНО")} {cond.FullName} ");
                            shortInfo += $" {(shortInfo == "" ? "" : joinStr)} {(cond.Set ? "УСТ." : "НЕ УСТ.")} {cond.FullName}";
                        }
                    }
                }
            }

            return ResultsText;
        }

        /// <summary>
        /// Осуществить поиск по условиям
        /// </summary>
        /// <param name="logIt">Журналировать запросы</param>
        /// <param name="sourceCon">Исходное подключение</param>
        /// <returns></returns>
        public async Task<bool> Search(bool logIt = false, ConnectionResult? sourceCon = null)
        {
            // Results is reset before the connection is opened, so a failed connection returns
            // false with an empty Results and not the previous search's ids.
            Results = new();

            // Rebuilds ResultsText first, so the found-count lines added at the end of the search
            // follow the current criteria.
            UpdateCriteria();

            // sourceCon is passed on to the engine together with the fixed arguments shown.
            ConnectionResult con = await pgEngine.GetConnectionAsync("Search", sourceCon, 30, "");

            // The using block disposes the connection on every exit, including the early return
            // when the connection fails.
            using (con)
            {
                if (!con.IsSuccess)
                {
                    return false;
                }

                // Counts the groups that actually produced a result set. The first such group
                // seeds Results, and each later one is merged into it.
                int conditionsCount = 0;

                // With AND, once Results is empty no later intersection can add ids, so the
                // remaining groups are skipped. With OR this flag is never set.
                bool noLookAnymore = false;

                if (Conditions.Count > 0)
                {
                    foreach (var pCond in Conditions)
                    {
                        if (!noLookAnymore)
                        {
                            // True only for a group holding exactly one item that is a product
                            // condition. Groups with no items are skipped by the next check.
                            bool productOnly = (pCond.Items.Count == 1) && pCond.Items.Any(cond => cond.ComponentType == ProductComponentType.product);
                            if (pCond.Items.Count > 0)
                            {
                                if (productOnly)
                                {
                                    // Ids are collected into a set, so an id returned in several
                                    // rows counts once.
                                    HashSet<int> result = new HashSet<int>();
                                    // The group's product condition supplies the Set flag for the
                                    // product search. Unlike SearchProductComponents, this call
                                    // receives no connection.
                                    Condition cond = pCond.Items.Where(c => c.ComponentType == ProductComponentType.product).First();
                                    pgEngine.SearchProduct(pCond, cond.Set, logIt).OrderBy(r => r[1]).ToList().ForEach(r =>
                                    {
                                        // Column 0 of each row is taken as the product id and
                                        // converted to int.
                                        result.Add(Convert.ToInt32((r[0])));
                                    });

                                    // Example: the first group gives {1,2,3} and becomes Results.
                                    // If the second group gives {2,5}, AND leaves {2} and OR gives
                                    // {1,2,3,5}.
                                    if (++conditionsCount == 1)
                                    {
                                        Results = result.Distinct().ToHashSet();
                                    }
                                    else
                                    {
                                        if (joinConditionsAND)
                                            Results = Results.Intersect(result).Distinct().ToHashSet();
                                        else
                                            Results = Results.Union(result).Distinct().ToHashSet();
                                    }

                                    // An empty intersection under AND stops the loop from querying
                                    // any further groups.
                                    if (Results.Count() == 0 && joinConditionsAND)
                                    {
                                        noLookAnymore = true;
                                    }
                                }
                                else
                                {
                                    // Reached by groups with several items or with one non-product
                                    // item. A group that holds more than one item, all of them
                                    // product conditions, matches neither branch and adds nothing.
                                    if (pCond.Items.Any(cond => cond.ComponentType != ProductComponentType.product))
                                    {
                                        if (!noLookAnymore)
                                        {
                                            HashSet<int> result = new HashSet<int>();
                                            // joinConditionsAND and logIt are passed to the engine
                                            // for this group along with the open connection, and
                                            // column 0 of each row is again read as the id.
                                            pgEngine.SearchProductComponents(con, pCond, joinConditionsAND, logIt).OrderBy(r => r[1]).ToList().ForEach(r =>
                                            {
                                                result.Add(Convert.ToInt32((r[0])));
                                            });

                                            if (++conditionsCount == 1)
                                            {
                                                // Copies the set, so Results and the local result
                                                // are separate objects.
                                                Results = result.Take(result.Count()).ToHashSet();
                                            }
                                            else
                                            {
                                                // Same merge rule as for product-only groups:
                                                // intersect under AND, union under OR, with the
                                                // group counter deciding whether this is the first
                                                // set.
                                                if (joinConditionsAND)
                                                    Results = Results.Intersect(result).Distinct().ToHashSet();
                                                else
                                                    Results = Results.Union(result).Distinct().ToHashSet();
                                            }
                                            if (Results.Count() == 0 && joinConditionsAND)
                                            {
                                                noLookAnymore = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // A blank line and the count are added after the criteria lines, so SearchInfo
                // shows the criteria followed by "Найдено - N". ResultsCount keeps only the short
                // form.
                ResultsText.Add("");
                ResultsText.Add($"Найдено - {Results.Count}");
                ResultsCount = $"Найдено: {Results.Count}";
            }

            // Also true when no conditions are defined. In that case Results stays empty and the
            // count shows zero.
            return true;
        }

        /// <summary>
        /// Восстановить отметки о выделении
        /// </summary>
        public void RestoreSelected()
        {
            // Re-marks the tree after Products has been rebuilt. Each group is matched to a
            // product item by FullName with LikeAs, and groups with no matching item are skipped.
            if (Conditions.Count > 0)
            {
                // Copies of Conditions, and later of Items, are iterated, so the loops are not
                // disturbed if either list changes while they run.
                foreach (ProductConditions pCond in Conditions.ToList())
                {
                    ProductTreeItem? pItem = Products?.Where(p => ((p.Value != null) && (p.Value.FullName.LikeAs(pCond.FullName)))).FirstOrDefault();
                    if (pItem != null)
                    {
                        // обновим список записей компоненты, чтобы при восстановлении их отметок размер списка соответствовал количеству отметок
                        pItem.GetPatches(0, pgEngine);
                        pItem.GetFeatures(0, pgEngine, null);
                        // The product node is expanded so that the restored feature and patch
                        // marks are visible.
                        pItem.Expanded = true;

                        foreach (Condition? cond in pCond.Items.ToList())
                        {
                            // The condition's Set flag is saved before any item is selected and
                            // written back after, so the stored value is what remains whatever
                            // selecting the items does.
                            bool set = cond.Set;

                            if (cond.ComponentType == ProductComponentType.product)
                            {
                                pItem.Selected = true;
                            }
                            else if (cond.ComponentType == ProductComponentType.feature)
                            {

                                // The feature is looked up by Name in the product's whole subtree,
                                // so nested features are found as well.
                                List<ProductTreeItem> itemsList = pItem.GetFullList();
                                ProductTreeItem? fItem = itemsList.Find(fI => fI.Value != null && fI.ComponentType == ProductComponentType.feature &&
                                fI.Value.Name.Equals(cond.Name));
                                if (pItem.FeaturesCategory != null)
                                    pItem.FeaturesCategory.Expanded = true;

                                if (fItem != null)
                                {
                                    fItem.Selected = true;
                                    // Walks up through parent nodes while each parent is itself a
                                    // feature, expanding each one. For example, with C under B
                                    // under A, C is selected and B and A are expanded. The walk
                                    // stops at the features category node.
                                    do
                                    {
                                        if ((fItem.Parent?.Value != null) && (fItem.Parent.Value.ComponentType == ProductComponentType.feature) && (fItem.Parent.Value is ProductFeature pFeature))
                                        {
                                            fItem = fItem.Parent;
                                            fItem.Expanded = true;
                                        }
                                        else break;
                                    } while (true);
                                }
                            }
                            else if (cond.ComponentType == ProductComponentType.patch)
                            {
                                // Patch conditions are restored only when the product already has
                                // a patches category node. UpdateFromDB adds that node for
                                // products that have patches.
                                if (pItem.PatchesCategory != null)
                                {
                                    pItem.PatchesCategory.Expanded = true;
                                    // The patch node is looked up by the condition's PackageCode.
                                    var sItem = pItem.PatchesCategory.GetPatchTreeItem(cond.PackageCode);
                                    if (sItem != null)
                                    {
                                        sItem.Selected = true;
                                        sItem.Selected = true;
                            
                                    }
                                }
                            }

                            // Writes back the flag saved before the items were selected.
                            cond.Set = set;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Обновить данные из БД
        /// </summary>
        /// <returns></returns>
        public async Task UpdateFromDB(bool force = false)
        {
            // Task.Yield returns control to the caller before any work is done. This is why the
            // property setters that call this method without awaiting it return at once.
            await Task.Yield();

            // The full product list is read only when forced or when it is still empty. After
            // reading, the loop polls every 100 ms until the workspace's installed-products update
            // has finished.
            if (force || (workSpace.AllProducts.Count() == 0))
            {
                await workSpace.ReadAllProducts(force);
                if (workSpace.UpdateInstalledProcessing)
                {
                    while (workSpace.UpdateInstalledProcessing)
                    {
                        await Task.Delay(100);
                    }
                }
            }

            // Example: with SearchedOS Win32NT, products whose IsUnix is false or null are kept.
            // With Unix, those whose IsUnix is true or null are kept. With SearchedOS null, every
            // OS passes. WelletecOnly additionally keeps only items with IsWelletecProduct.
            Products = workSpace.AllProducts
                .Where(p =>
            {
                return (!WelletecOnly || p.IsWelletecProduct)
                    && (!SearchedOS.HasValue || (((SearchedOS == OSEnum.Win32NT) && !p.IsUnix.GetValueOrDefault()) || (SearchedOS == OSEnum.Unix) && (p.IsUnix != false)));
            }).ToList();

            foreach (ProductTreeItem p in Products)
            {
                // Each handler is removed before it is added. Removing a handler that is not
                // attached does nothing, so repeated reloads leave exactly one subscription per
                // item instead of stacking duplicates.
                p.AddConditionNotify -= OnAddConditionNotify;
                p.RemoveConditionNotify -= OnRemoveConditionNotify;
                p.UpdateConditionsNotify -= OnConditionsUpdated;
                p.AddConditionNotify += OnAddConditionNotify;
                p.RemoveConditionNotify += OnRemoveConditionNotify;
                p.UpdateConditionsNotify += OnConditionsUpdated;

                // The patches and features category nodes are added only once per item, and only
                // when the product has patches or features. This lets later lookups and lazy
                // loading find these nodes.
                if (p.HasPatches && p.PatchesCategory == null)
                {
                    ProductCategory category = new ProductCategory(ProductTreeSection.pathes.ToName());
                    ProductTreeItem patches = new ProductTreeItem(category, InstallTreeIcon.Patches);
                    p.AddChild(patches);
                }

                if (p.HasFeatures && p.FeaturesCategory == null)
                {
                    ProductCategory category = new ProductCategory(ProductTreeSection.features.ToName());
                    ProductTreeItem features = new ProductTreeItem(category, InstallTreeIcon.Features);
                    p.AddChild(features);
                }
            }

            // Products has just been rebuilt, so the selection marks for the current Conditions
            // are applied again before listeners are told that the data changed.
            RestoreSelected();

            FromDBUpdatedNotify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Добавить условие
        /// </summary>
        /// <param name="sender">Объект - продукт</param>
        /// <param name="eArgs"></param>
        private void OnAddConditionNotify(object? sender, EventArgs eArgs)
        {
            // The sender must be a product tree item; any other sender only refreshes the
            // criteria.
            if (sender is ProductTreeItem pTItem)
            {
                ProductInfo? pInfo = pTItem.GetProduct();
                if (pInfo != null)
                {
                    // A product's group is found by any overlap of InstalledIds. For example, a
                    // group with ids {10,11} is reused for a product with ids {11,12}. A new group
                    // is created and subscribed only when nothing overlaps.
                    ProductConditions? pCond = Conditions.Find(pC => pC.InstalledIds.Intersect(pInfo.InstalledIds).Any());
                    if (pCond == null)
                    {
                        pCond = new ProductConditions(pInfo);
                        pCond.SetConditionNotify += OnSetConditionNotify;
                        Conditions.Add(pCond);
                    }

                    // Each new condition is added with Set true, meaning "installed". A feature or
                    // patch needs its node's Value to be of the matching type, or nothing is
                    // added.
                    if (pTItem.ComponentType == ProductComponentType.product)
                    {
                        pCond!.AddProduct(pInfo.Name, true);
                    }
                    else if ((pTItem.ComponentType == ProductComponentType.feature) && (pTItem as ProductTreeItem)?.Value is ProductFeature feature)
                    {
                        pCond!.AddFeature(feature.Hash, feature.Name, feature.DisplayName, true);
                    }
                    else if ((pTItem.ComponentType == ProductComponentType.patch) && (pTItem as ProductTreeItem)?.Value is ProductPatch patch)
                    {
                        pCond!.AddPatch(patch.Hash, patch.PatchCode, patch.Name, true);
                    }
                }
            }

            // Runs even when nothing was added, so the text and the listeners are refreshed on
            // every notification.
            UpdateCriteria();

            ConditionsUpdatedNotify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Удалить условие
        /// </summary>
        /// <param name="sender">Объект - продукт</param>
        /// <param name="eArgs"></param>
        private void OnRemoveConditionNotify(object? sender, EventArgs eArgs)
        {
            if (sender is ProductTreeItem pTItem)
            {
                ProductInfo? pInfo = pTItem.GetProduct();
                if (pInfo != null)
                {
                    // Unlike adding, which matches by InstalledIds, removal finds the group by
                    // FullName with LikeAs. If no group matches, a new group is made only as a
                    // target for the remove call and is not put into Conditions.
                    ProductConditions? pCond = Conditions.Find(pC => pC.FullName.LikeAs(pInfo.FullName));
                    if (pCond == null)
                    {
                        pCond = new ProductConditions(pInfo);
                    }

                    if (pTItem.ComponentType == ProductComponentType.product)
                    {
                        // Removing the product condition removes the whole group, including its
                        // feature and patch conditions.
                        pCond.RemoveProduct();
                        Conditions.Remove(pCond);
                    }
                    else if ((pTItem.ComponentType == ProductComponentType.feature) && (pTItem as ProductTreeItem)?.Value is ProductFeature feature)
                    {
                        pCond!.RemoveFeature(feature.Name);
                    }
                    else if ((pTItem.ComponentType == ProductComponentType.patch) && (pTItem as ProductTreeItem)?.Value is ProductPatch patch)
                    {
                        pCond!.RemoveFeature(patch.PatchCode);
                    }
                }
            }

            UpdateCriteria();

            ConditionsUpdatedNotify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Удалить условия
        /// </summary>
        public void RemoveProductConditions(ProductConditions pCond)
        {
            // The tree item for the group is found by FullName among the top-level product items
            // and has its own conditions cleared, so the tree marks follow the removed group.
            Conditions.Remove(pCond);
            var pTItem = Products?.Find(p => (int)p.ComponentType == (int)ProductComponentType.product && p.Value != null && p.Value.FullName.LikeAs(pCond.FullName));
            if (pTItem != null)
            {
                pTItem.DeleteConditions();
            }

            UpdateCriteria();

            ConditionsUpdatedNotify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Установить условие
        /// </summary>
        /// <param name="sender">Объект - условие на продукт (Conditions)</param>
        /// <param name="eArgs"></param>
        private void OnSetConditionNotify(object? sender, EventArgs eArgs)
        {
            // Raised by the groups that OnAddConditionNotify subscribed to when a condition's Set
            // flag changes. It rebuilds the criteria text before notifying listeners.
            UpdateCriteria();

            ConditionsUpdatedNotify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Обновить критерии поиска
        /// </summary>
        /// <param name="sender">Условие поиска</param>
        /// <param name="eArgs"></param>
        private void OnConditionsUpdated(object? sender, EventArgs eArgs)
        {
            // Forwards the original sender and arguments instead of this model, so listeners can
            // see which item raised the update.
            ConditionsUpdatedNotify?.Invoke(sender, eArgs);
        }

        /// <summary>
        /// Shape of the older saved format that DeserializeOldy reads. ComponentType is a plain
        /// string there, "product", "feature" or "patch".
        /// </summary>
        private class SearializableCondition
        {
            public long Hash = 0;
            public long[] Hashes = new long[0];
            public string ComponentType = "";
            public string Name = "";
            public string DisplayName = "";
            public string PackageCode = "";
            public bool Set = false;
        }

        /// <summary>
        /// One product in the older format. DeserializeOldy matches it to a tree item by
        /// ProductCode only.
        /// </summary>
        private class SerializableProduct
        {
            public long Hash = 0;
            public long[] Hashes = new long[0];
            public bool IsUnix = false;
            public string ProductCode = "";
            public string ProductName = "";
            public string FullName = "";
            public string UpgradeCode = "";
            public string ProductVersion = "";
            public List<SearializableCondition> Conditions = new List<SearializableCondition>();
        }

        /// <summary>
        /// Root object of the older format: the list of saved products.
        /// </summary>
        private class SerializableProductConditions
        {
            public List<SerializableProduct> products = new List<SerializableProduct>();
        }

        /// <summary>
        /// Сериализация
        /// </summary>
        public string Serialize()
        {
            // Writes Conditions as they stand, with the shared serializer options that the Load
            // methods also use when reading.
            return JsonSerializer.Serialize(Conditions, CommonSerializeOptions.Get());            
        }

        /// <summary>
        /// Десериализация
        /// </summary>
        public static List<ProductConditions> Deserialize(string json)
        {
            // Static and does not touch the model. Null input, invalid JSON or any other exception
            // gives an empty list.
            List<ProductConditions> result = new List<ProductConditions>();
            try
            {
                List<ProductConditions>? cond = JsonSerializer.Deserialize<List<ProductConditions>>(json, CommonSerializeOptions.Get());
                if (cond != null)
                    result = cond;
            }
            catch (Exception){ }

            return result;
        }

        /// <summary>
        /// Загрузка c обновлением Products из базы
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public async Task<bool> Load(string json)
        {
            // Conditions are cleared and Products is loaded before matching, because every saved
            // group is resolved against the items in Products.
            ClearConditions();
            await UpdateFromDB();

            try
            {
                // If parsing throws, the catch hands the same text to DeserializeOldy, which
                // clears and reloads again before reading the older format.
                List<ProductConditions>? conditions = JsonSerializer.Deserialize<List<ProductConditions>>(json, CommonSerializeOptions.Get());
                if (conditions != null)
                {
                    if (conditions.Count > 0)
                    {
                        foreach (ProductConditions cond in conditions)
                        {
                            // A saved group matches a product item when their InstalledHashes
                            // overlap. Groups with no matching item in the filtered Products are
                            // skipped.
                            ProductTreeItem? productItem = Products?.Find(p =>
                            {
                                return (p.ComponentType == ProductComponentType.product) && (p.Value is ProductInfo productInfo) &&
                                    (productInfo.InstalledHashes.Intersect(cond.InstalledHashes).Any());
                            });
                            if ((productItem != null) && productItem.Value is ProductInfo product)
                            {
                                // The group to update is looked up in Conditions by the same hash
                                // overlap. If none matches, a new group is made here.
                                ProductConditions? productConditions = Conditions.Find(pC => pC.InstalledHashes.Intersect(product.InstalledHashes).Any());
                                if (productConditions == null)
                                {
                                    productConditions = new ProductConditions(product);
                                }
                                if ((cond.Items != null) && (cond.Items.Count() > 0))
                                {
                                    foreach (Condition sCond in cond.Items)
                                    {
                                        if (sCond.ComponentType == ProductComponentType.product)
                                        {
                                            productItem.Selected = true;
                                            productItem.Expanded = true;
                                            Condition? condition = productConditions.Items.Where(d => d.ComponentType == ProductComponentType.product).FirstOrDefault();
                                            if (condition == null)
                                            {
                                                productConditions.AddProduct(product.Name, sCond.Set);
                                            }
                                            else
                                            {
                                                condition.Set = sCond.Set;
                                            }
                                        }
                                        else if (sCond.ComponentType == ProductComponentType.feature)
                                        {
                                            // Features are loaded from the database only when the
                                            // item has none yet. The saved Hash is used for the
                                            // lookup when it is positive, otherwise the Name.
                                            if (productItem.FeaturesCount == 0)
                                            {
                                                productItem.GetFeatures(0, pgEngine, null);
                                            }
                                            if (productItem.FeaturesCount > 0)
                                            {
                                                ProductTreeItem? featureItem = (sCond.Hash > 0) ? productItem.GetFeatureTreeItem(sCond.Hash) : productItem.GetFeatureTreeItem(sCond.Name);
                                                if (featureItem != null)
                                                {
                                                    featureItem.Selected = true;
                                                    Condition? condition = productConditions.Items.Where(e => e.ComponentType == ProductComponentType.feature && (((sCond.Hash > 0) ? (sCond.Hash == e.Hash) : (e.Name == sCond.Name)))).FirstOrDefault();
                                                    if (condition == null)
                                                    {
                                                        productConditions.AddFeature(sCond.Hash, sCond.Name, sCond.DisplayName, sCond.Set);
                                                    }
                                                    else
                                                    {
                                                        condition.Set = sCond.Set;
                                                    }
                                                    // For a saved feature with Set false, the group is
                                                    // also told the feature is not set.
                                                    if (!sCond.Set)
                                                    {
                                                        productConditions.FeatureNotSet(sCond.Name);
                                                    }
                                                }
                                            }
                                        }
                                        else if (sCond.ComponentType == ProductComponentType.patch)
                                        {
                                            if (productItem.PatchesCount == 0)
                                            {
                                                productItem.GetPatches(0, pgEngine);
                                            }
                                            if (productItem.PatchesCount > 0)
                                            {
                                                // The patch node is found by PackageCode, while an
                                                // existing condition is matched by Hash when that is
                                                // positive, otherwise by Name.
                                                ProductTreeItem? patchTreeItem = productItem.GetPatchTreeItem(sCond.PackageCode);
                                                if (patchTreeItem != null)
                                                {
                                                    patchTreeItem.Selected = true;
                                                    Condition? condition = productConditions.Items.Where(c => c.ComponentType == ProductComponentType.patch && (((sCond.Hash > 0) ? (sCond.Hash == c.Hash) : (c.Name == sCond.Name)))).FirstOrDefault();
                                                    if (condition == null)
                                                    {
                                                        productConditions.AddPatch(sCond.Hash, sCond.PackageCode, sCond.Name, sCond.Set);
                                                    }
                                                    else
                                                    {
                                                        condition.Set = sCond.Set;
                                                    }
                                                    if (!sCond.Set)
                                                    {
                                                        // For a saved patch with Set false, the group is
                                                        // told the patch is not set, by the saved Name.
                                                        productConditions.PatchNotSet(sCond.Name);
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return DeserializeOldy(json);
            }
            // Reports whether Conditions holds any group after loading.
            return Conditions.Count > 0;
        }

        /// <summary>
        /// Загрузка без обновления Products из базы
        /// Вызывается из формы
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Load()
        {
            // Reloads Products and then applies the groups already in Conditions to the new tree
            // items, so the selection marks match the current filter.
            await UpdateFromDB();

            try
            {
                // With no products or no conditions, nothing is applied. Any exception inside is
                // swallowed, and the result still reflects Conditions.
                if ((Conditions != null) && (Products != null) && (Products.Count() > 0))
                {
                    if (Conditions.Count > 0)
                    {
                        foreach (ProductConditions cond in Conditions)
                        {
                            // Matches each group to a product item by overlapping InstalledHashes,
                            // the same rule used by Load(string).
                            ProductTreeItem? productItem = Products.Find(p =>
                            {
                                return (p.ComponentType == ProductComponentType.product) && (p.Value is ProductInfo productInfo) &&
                                    (productInfo.InstalledHashes.Intersect(cond.InstalledHashes).Any());
                            });
                            ProductInfo? product = null;
                            if ((productItem != null) && productItem.Value is ProductInfo)
                            {
                                product = productItem.Value as ProductInfo;
                            }
                            if (product != null)
                            {
                                if ((cond.Items != null) && (cond.Items.Count() > 0))
                                {
                                    foreach (Condition sCond in cond.Items)
                                    {
                                        if (sCond.ComponentType == ProductComponentType.product)
                                        {
                                            productItem.Selected = true;
                                            productItem.Expanded = true;
                                            Condition? condition = cond.Items.Where(d => d.ComponentType == ProductComponentType.product).FirstOrDefault();
                                            if (condition == null)
                                            {
                                                cond.AddProduct(product.Name, sCond.Set);
                                            }
                                            else
                                            {
                                                condition.Set = sCond.Set;
                                            }
                                        }
                                        else if (sCond.ComponentType == ProductComponentType.feature)
                                        {
                                            // Features and patches are loaded lazily, exactly as
                                            // in Load(string), before their nodes are looked up
                                            // and selected.
                                            if (productItem.FeaturesCount == 0)
                                            {
                                                productItem.GetFeatures(0, pgEngine, null);
                                            }
                                            if (productItem.FeaturesCount > 0)
                                            {
                                                ProductTreeItem? featureItem = (sCond.Hash > 0) ? productItem.GetFeatureTreeItem(sCond.Hash) : productItem.GetFeatureTreeItem(sCond.Name);
                                                if (featureItem != null)
                                                {
                                                    featureItem.Selected = true;
                                                    Condition? condition = cond.Items.Where(e => e.ComponentType == ProductComponentType.feature && (((sCond.Hash > 0) ? (sCond.Hash == e.Hash) : (e.Name == sCond.Name)))).FirstOrDefault();
                                                    if (condition == null)
                                                    {
                                                        cond.AddFeature(sCond.Hash, sCond.Name, sCond.DisplayName, sCond.Set);
                                                    }
                                                    else
                                                    {
                                                        condition.Set = sCond.Set;
                                                    }
                                                    if (!sCond.Set)
                                                    {
                                                        cond.FeatureNotSet(sCond.Name);
                                                    }
                                                }
                                            }
                                        }
                                        else if (sCond.ComponentType == ProductComponentType.patch)
                                        {
                                            if (productItem.PatchesCount == 0)
                                            {
                                                productItem.GetPatches(0, pgEngine);
                                            }
                                            if (productItem.PatchesCount > 0)
                                            {
                                                ProductTreeItem? patchTreeItem = productItem.GetPatchTreeItem(sCond.PackageCode);
                                                if (patchTreeItem != null)
                                                {
                                                    patchTreeItem.Selected = true;
                                                    Condition? condition = cond.Items.Where(c => c.ComponentType == ProductComponentType.patch && (((sCond.Hash > 0) ? (sCond.Hash == c.Hash) : (c.Name == sCond.Name)))).FirstOrDefault();
                                                    if (condition == null)
                                                    {
                                                        cond.AddPatch(sCond.Hash, sCond.PackageCode, sCond.Name, sCond.Set);
                                                    }
                                                    else
                                                    {
                                                        condition.Set = sCond.Set;
                                                    }
                                                    if (!sCond.Set)
                                                    {
                                                        cond.PatchNotSet(sCond.Name);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            product = null;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Conditions is null-checked here only for the result. The method returns true when at
            // least one group exists.
            return (Conditions?.Count() ?? 0) > 0;
        }

        /// <summary>
        /// Десериализация (для старых сериализованных объектов)
        /// </summary>
        public bool DeserializeOldy(string ParametersJson)
        {
            // This method is synchronous, so UpdateFromDB is run to completion through
            // AsyncHelper.RunSync before the old format is matched against Products.
            ClearConditions();
            AsyncHelper.RunSync(() => UpdateFromDB());

            try
            {
                SerializableProductConditions? serializedConditions = JsonSerializer.Deserialize<SerializableProductConditions>(ParametersJson, CommonSerializeOptions.Get());
                if (serializedConditions != null)
                {
                    if ((serializedConditions.products != null) && (Products != null))
                    {
                        foreach (SerializableProduct serializableProduct in serializedConditions.products)
                        {
                            // Older saves are matched by ProductCode equality rather than by
                            // hashes, so a product whose code differs in the current list is
                            // skipped.
                            ProductTreeItem? productItem = Products.Find(p => { return (p.ComponentType == ProductComponentType.product) && (p.Value is ProductInfo productInfo) &&
                                        (productInfo.ProductCode == serializableProduct.ProductCode); });
                            if ((productItem != null) && productItem.Value is ProductInfo product)
                            {
                                // An existing group is still looked up by overlapping
                                // InstalledHashes. A new group is created when none matches.
                                ProductConditions? productConditions = Conditions.Find(pC => pC.InstalledHashes.Intersect(product.InstalledHashes).Any());
                                if (productConditions == null)
                                {
                                    productConditions = new ProductConditions(product);
                                }
                                if (serializableProduct.Conditions != null && serializableProduct.Conditions.Count() > 0)
                                {
                                    foreach (SearializableCondition sCond in serializableProduct.Conditions)
                                    {
                                        // Component types are compared as the strings of the older
                                        // format, not as enum values.
                                        if (sCond.ComponentType == "product")
                                        {
                                            productItem.Selected = true;
                                            productItem.Expanded = true;
                                            Condition? cond = productConditions.Items.Where(cond => cond.ComponentType == ProductComponentType.product).FirstOrDefault();
                                            if (cond == null)
                                            {
                                                productConditions.AddProduct(product.Name, sCond.Set);
                                            }
                                            else
                                            {
                                                cond.Set = sCond.Set;
                                            }
                                        }
                                        else if (sCond.ComponentType == "feature")
                                        {
                                            if (productItem.FeaturesCount == 0)
                                            {
                                                productItem.GetFeatures(0, pgEngine, null);
                                            }
                                            if (productItem.FeaturesCount > 0)
                                            {
                                                ProductTreeItem? featureItem = (sCond.Hash > 0) ? productItem.GetFeatureTreeItem(sCond.Hash) : productItem.GetFeatureTreeItem(sCond.Name);
                                                if (featureItem != null)
                                                {
                                                    featureItem.Selected = true;
                                                    Condition? cond = productConditions.Items.Where(cond => cond.ComponentType == ProductComponentType.feature && (((sCond.Hash > 0) ? (sCond.Hash == cond.Hash) : (cond.Name == sCond.Name)))).FirstOrDefault();
                                                    if (cond == null)
                                                    {
                                                        productConditions.AddFeature(sCond.Hash, sCond.Name, sCond.DisplayName, sCond.Set);
                                                    }
                                                    else
                                                    {
                                                        cond.Set = sCond.Set;
                                                    }
                                                    if (!sCond.Set)
                                                    {
                                                        productConditions.FeatureNotSet(sCond.Name);
                                                    }
                                                }
                                            }
                                        }
                                        else if (sCond.ComponentType == "patch")
                                        {
                                            if (productItem.PatchesCount == 0)
                                            {
                                                productItem.GetPatches(0, pgEngine);
                                            }
                                            if (productItem.PatchesCount > 0)
                                            {
                                                ProductTreeItem? patchTreeItem = productItem.GetPatchTreeItem(sCond.PackageCode);
                                                if (patchTreeItem != null)
                                                {
                                                    patchTreeItem.Selected = true;
                                                    Condition? cond = productConditions.Items.Where(cond => cond.ComponentType == ProductComponentType.patch && (((sCond.Hash > 0) ? (sCond.Hash == cond.Hash) : (cond.Name == sCond.Name)))).FirstOrDefault();
                                                    if (cond == null)
                                                    {
                                                        productConditions.AddPatch(sCond.Hash, sCond.PackageCode, sCond.Name, sCond.Set);
                                                    }
                                                    else
                                                    {
                                                        cond.Set = sCond.Set;
                                                    }
                                                    if (!sCond.Set)
                                                    {
                                                        productConditions.PatchNotSet(sCond.Name);
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The error message includes the whole JSON text. After an error the method still
                // returns whether any group is in Conditions.
                CommonData.LogErrorPlus("SearchProductsModel.Deserialize(" + ParametersJson + ").Error: " + ex.Message);
            }

            return Conditions.Count > 0;
        }
    }
}
