/*
 * Wraps products, categories, properties, features and patches as MudBlazor tree nodes and tracks
 * their selection state and change notifications. AddChild links the nodes: it sets Parent and
 * subscribes the parent to the child's condition events. A selection change deep in the tree
 * therefore reaches every ancestor, with the originating node still as sender. Lookups climb
 * Parent links to the nearest product node, then search its direct children for the features or
 * patches category, recognised by component type plus icon. GetFeatures and GetPatches fill those
 * categories on demand from PostgreSQL, and features are nested by hash and parent hash from a
 * recursive query.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using MudBlazor;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Tree node whose Value is the component it shows. The Selected setter drives the condition
    /// events, which bubble up through ancestors.
    /// </summary>
    public class ProductTreeItem : TreeItemData<ProductComponent>
    {
        /// <summary>
        /// Backing field for Installed. DeleteConditions writes it directly so that the setter's
        /// cascade does not run.
        /// </summary>
        private bool installed;
        /// <summary>
        /// AddConditionNotify, RemoveConditionNotify and UpdateConditionsNotify are forwarded to
        /// the parent by the handlers AddChild subscribes. SelectNotify is raised only by this
        /// node's Selected setter and is not forwarded.
        /// </summary>
        public event EventHandler? AddConditionNotify;
        public event EventHandler? RemoveConditionNotify;
        public event EventHandler? SelectNotify;
        public event EventHandler? ExpandeNotify;
        public event EventHandler? UpdateConditionsNotify; 
        public int Installer { get; set; } = 0;  // Для компонентов установка для всех = 0
        public bool QuietUninstall { get; set; } = false;
        public string InstallForUser { get; set; } = string.Empty;
        public bool HasFeatures { get; set; } = false;
        public bool HasPatches { get; set; } = false;
        public bool FeaturesReadout { get; set; } = false;
        public bool PatchesReadout { get; set; } = false;
        public bool ChildLevelCompleted = false;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool? hab = null;
        /// <summary>
        /// Backing field for the overridden Selected. DeleteConditions clears it directly, without
        /// raising events.
        /// </summary>
        private bool selected = false;

        /// <summary>
        /// Wraps an existing component. Text is taken from the component's DisplayName at
        /// construction time and is not kept in sync with later DisplayName changes.
        /// </summary>
        public ProductTreeItem(ProductComponent value, InstallTreeIcon icon, bool exp = false) : base(value)
        {
            this.Icon = icon;
            this.Expanded = exp;
            this.Value = value;
            this.Text = value.DisplayName;
        }

        /// <summary>
        /// Builds a node that creates its own component from text. Only category and property types
        /// are accepted; any other type throws. This constructor is how GetFeatures creates the
        /// features category.
        /// </summary>
        public ProductTreeItem(ProductComponentType componentType, string text, InstallTreeIcon icon)
        {
            this.Text = text;
            this.Icon = icon;
            Expanded = false;
            if (componentType == ProductComponentType.category)
                this.Value = new ProductCategory(text);
            else
                if (componentType == ProductComponentType.property)
                    this.Value = new ProductProperty(text);
                else
                    throw new Exception("Недопустимое значение параметра componentType в ProductTreeItem.ctor");
        }
        /// <summary>
        /// These three properties read through to Value, so they require Value to be set.
        /// </summary>
        public ProductComponentType ComponentType
        {
            get { return Value.ComponentType; }
        }
        public string Name
        {
            get { return Value.Name; }
            set { Value.Name = value; }
        }
        public string DisplayName
        {
            get { return Value.DisplayName; }
            set { Value.DisplayName = value; }
        }

        public ProductTreeItem? Parent { get; set; }
        public InstallTreeIcon Icon { get; set; }

        public bool IsWelletecProduct { get; set; }

        /// <summary>
        /// Plain accessor over hab. Null means no value has been assigned.
        /// </summary>
        public bool? IsUnix
        {
            get { return hab; }
            set { hab = value; }
        }

        public int InstalledId { get; set; }
        /// <summary>
        /// Non-null only for a product-type node whose Value is a ProductInfo; categories, features
        /// and patches return null.
        /// </summary>
        public Version? ProductVersion
        {
            get
            {
                if (this.Value != null && this.Value.ComponentType == ProductComponentType.product && this.Value is ProductInfo product)
                {
                    return product.ProductVersion;
                }
                return null;
            }
        }

        public bool ConditionsExpanded { get; set; }

        /// <summary>
        /// False both when Children is null and when it is an empty list.
        /// </summary>
        public bool HasChild 
        { 
            get { return this.Children != null && this.Children.Count > 0; } 
        }

        /// <summary>
        /// Entry point for building the tree. Besides storing the child, it sets child.Parent and
        /// subscribes this node to the child's three condition events, so they climb one level and
        /// then onward through this node's own parent. Adding the same child twice stores it twice
        /// and subscribes twice, so its events would arrive here twice.
        /// </summary>
        public void AddChild(ProductTreeItem child)
        {           
            // Creates the list on first use, so the Add below cannot hit a null Children.
            this.WaitForChildren();
            child.AddConditionNotify += this.BubbleUpAddConditionNotify;
            child.RemoveConditionNotify += this.BubbleUpRemoveConditionNotify;  // Событие всплывает для предков
            child.UpdateConditionsNotify += this.BubbleUpUpdateConditionsNotify;
            child.Parent= this;

            this.Children!.Add(child);
        }

        /// <summary>
        /// Lazily creates an empty Children list. Afterwards HasChild stays false until something
        /// is added.
        /// </summary>
        public void WaitForChildren()
        {
            if (this.Children == null)
                this.Children = new List<TreeItemData<ProductComponent>>();
        }

        /// <summary>
        /// Replaces the base selection with event-raising logic. Setting true calls AddCondition,
        /// which also marks a product node Installed; setting false calls RemoveCondition. In both
        /// cases SelectNotify fires afterwards, even if the value did not change.
        /// </summary>
        public override bool Selected
        {
            get { return selected; }
            set
            {
                // Stored before the condition calls so that handlers reading Selected during the
                // bubbled events already see the new value.
                selected = value;
                if (selected)
                {
                    this.AddCondition();
                }
                else
                {
                    this.RemoveCondition();
                }

                this.SelectNotify?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary> 
        /// Деактивирует элементы для всего поддерева, соответствневующего данному элементу
        /// </summary>
        public void Unselect()
        {
            // Each descendant gets Selected = false and therefore raises its own
            // RemoveConditionNotify. The explicit foreach cast requires every child to be a
            // ProductTreeItem.
            if (this.HasChildren)
            {
                foreach (ProductTreeItem item in this.Children)
                {
                    item.Selected = false;
                    // Recursion goes depth-first. For example, a feature with two sub-features
                    // produces three removal notifications in pre-order.
                    item.Unselect();
                }
            }
        }

        /// <summary>
        /// Restores Parent links for direct children only, e.g. when Children was filled without
        /// AddChild. It does not subscribe the bubbling events and does not descend further.
        /// </summary>
        public void SetParent()
        {
            if (this.HasChild && this.Children != null)
            {
                foreach (ProductTreeItem item in this.Children)
                {
                    item.Parent = this;
                }
            }
        }

        /// <summary>
        /// Setting true only stores the flag. Setting false clears the selection of every patch and
        /// every feature subtree, then raises UpdateConditionsNotify tagged NOTHING with
        /// "CurrentUser", which bubbles like the other condition events.
        /// </summary>
        public bool Installed 
        {
            get { return installed; }
            set
            {
                installed = value;
                if (!installed)
                {
                    // ProductPatches and ProductFeatures are resolved through the product node, so
                    // on a node without the categories these loops do nothing.
                    foreach (ProductTreeItem patch in this.ProductPatches)
                    {
                        if (patch.Value != null)
                        {
                            patch.Selected = false;
                        }
                    }
                    foreach (ProductTreeItem feature in this.ProductFeatures)
                    {
                        if (feature.Value != null)
                        {
                            feature.Selected = false;
                            feature.Unselect();
                        }
                    }
                    this.UpdateConditionsNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.NOTHING, this, "CurrentUser"));
                }
            }
        }

        /// <summary>
        /// Unlike setting Installed to false, this clears installed and selected through their
        /// fields, so this node raises no RemoveConditionNotify of its own. Its patches and
        /// features still raise theirs, and the final UpdateConditionsNotify is tagged DELETE.
        /// </summary>
        public void DeleteConditions()
        {
            this.installed = false;
            this.selected = false;
            // Unlike the Installed setter, this loop does not skip patches whose Value is null.
            foreach (ProductTreeItem patch in this.ProductPatches)
            {                
                patch.Selected = false;
            }
            foreach (ProductTreeItem feature in this.ProductFeatures)
            {               
                feature.Selected = false;
                feature.Unselect();
            }
            this.UpdateConditionsNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.DELETE, this, "CurrentUser"));
        }

        /// <summary>
        /// Элемент дерева компоненты продукта, представляющий категорию "Состав продукта", присоединённую к данному продукту.
        /// </summary>
        /// <remarks> Категория должна существовать заранее, иначе будет возвращён null.</remarks>
        public ProductTreeItem? FeaturesCategory
        {
            get
            {
                // A Features-icon category returns itself. Any other node resolves its product
                // node and searches only that node's direct children. The cast in the lambda
                // requires those children to be ProductTreeItem.
                if (this.ComponentType == ProductComponentType.category && this.Icon == InstallTreeIcon.Features)
                    return this;
                else
                {
                    ProductTreeItem? productItem = this.GetProductItem();
                    return productItem?.Children?.Find(tItem => tItem.Value != null && tItem.Value.ComponentType == ProductComponentType.category && ((ProductTreeItem)tItem).Icon == InstallTreeIcon.Features) as ProductTreeItem;
                }
            }
        }


        /// <summary>
        /// Список элементов дерева компоненты продукта, представляющих компоненты продукта одного уровня с категорией "Состав продукта", присоединённой к данному продукту.
        /// </summary>
        /// <remarks> Категория должна существовать заранее, иначе будет возвращён пустой список. </remarks>
        public List<ProductTreeItem> ProductFeatures
        {
            get
            {
                // This is checked on the calling node, not on the category, so a leaf node gets an
                // empty list even when its product has features.
                if (this.Children != null)
                {
                    ProductTreeItem? ftrCategory = this.FeaturesCategory;
                    if (ftrCategory != null && ftrCategory.Children != null)
                        return ftrCategory.Children.OfType<ProductTreeItem>().ToList();
                }
                    
                return new List<ProductTreeItem>();
            }
        }

        /// <summary>
        /// Counts only the category's direct children. GetFeatures uses this count to decide
        /// whether features are already loaded.
        /// </summary>
        public int FeaturesCount
        {
            get {
                if (this.Children != null)
                {
                    if (this.Children.Count == 0)
                        return 0;

                    ProductTreeItem? ftrCategory = this.FeaturesCategory;
                    if (ftrCategory != null)
                        return ftrCategory?.Children?.Count ?? 0;
                }
                return 0;
            }
        }

        /// <summary>
        /// Элемент дерева компоненты продукта, представляющий категорию "Патчи", присоединённую к данному продукту.
        /// </summary>
        /// <remarks> Категория должна существовать заранее, иначе будет возвращён null.</remarks>
        public ProductTreeItem? PatchesCategory
        {
            get
            {
                // Same resolution as FeaturesCategory, but matching the Patches icon.
                if (this.ComponentType == ProductComponentType.category && this.Icon == InstallTreeIcon.Patches)
                    return this;
                else
                {
                    ProductTreeItem? productItem = this.GetProductItem();
                    return productItem?.Children?.Find(tItem => tItem.Value != null && tItem.Value.ComponentType == ProductComponentType.category && ((ProductTreeItem)tItem).Icon == InstallTreeIcon.Patches) as ProductTreeItem;
                }
            }
        }

        /// <summary>
        /// A result of 0 also covers "no children at all" and "no patches category". For both,
        /// GetPatches goes on to query the database.
        /// </summary>
        public int PatchesCount
        {
            get
            {
                if (this.Children != null)
                {
                    if (this.Children.Count == 0)
                        return 0;

                    ProductTreeItem? ptchCategory = this.PatchesCategory;
                    if (ptchCategory != null)
                        return ptchCategory?.Children?.Count ?? 0;
                }
                return 0;
            }
        }

        /// <summary>
        /// Список элементов дерева компоненты продукта, представляющих патчи, присоединённые к данному продукту.
        /// </summary>
        /// <remarks> Категория должна существовать заранее, иначе будет возвращён пустой список. </remarks>
        public List<ProductTreeItem> ProductPatches
        {
            // Returns the direct children of the patches category, or a new empty list when this
            // node has no children or no category is found.
            get
            {
                if (this.Children != null)
                {
                    ProductTreeItem ? ptchCategory = this.PatchesCategory;
                    if (ptchCategory != null && ptchCategory.Children != null)
                        return ptchCategory.Children.OfType<ProductTreeItem>().ToList();
                }
                    
                return new List<ProductTreeItem>();
            }
        }

        /// <summary>
        ///  Элементы дерева компоненты продукта, находящиеся на данном уровне дерева (не рекурсивно)
        /// </summary>
        public List<ProductTreeItem> Items
        {
            // The OfType filter silently drops any child that is not a ProductTreeItem instead of
            // throwing.
            get
            {
                if (this.Children != null)
                {
                    return this.Children.OfType<ProductTreeItem>().ToList();
                }
                else
                    return new List<ProductTreeItem>();
            }
        }

        /// <summary>
        /// Список всех вхождений компоненты продукта типа ProductComponentType.feature
        /// </summary>
        public List<ProductTreeItem> FullFeatures()
        {
            // Returns every feature-type node below this one in pre-order, whatever its depth or
            // category. An empty list is returned when Children is null.
            List<ProductTreeItem> features = new List<ProductTreeItem>();
            if (this.Children != null)
            {
                features.AddRange(this.GetChildrenFeatures());
                return features;
            }
            return new List<ProductTreeItem>();
        }

        /// <summary>
        /// Parameterless recursive collector. It differs from the private overload of the same
        /// name, which builds nodes from query rows.
        /// </summary>
        public List<ProductTreeItem> GetChildrenFeatures()
        {
            List<ProductTreeItem> features = new List<ProductTreeItem>();
            if (this.Children != null)
            {
                foreach (var child in this.Children)
                {
                    if (child is ProductTreeItem treeItem)
                    {
                        // Only feature-type nodes are collected, but every child is descended
                        // into. A feature under a category, or under another feature, is therefore
                        // still found.
                        if (treeItem.ComponentType == ProductComponentType.feature)
                            features.Add(treeItem);
                        
                        features.AddRange(treeItem.GetChildrenFeatures());
                    }
                }
            }
            return features;
        }

        /// <summary>
        /// Элемент дерева компоненты продукта с данным именем
        /// </summary>
        public ProductTreeItem? GetFeatureTreeItem(string featureName)
        {
            if (this.Children != null)
            {
                List<ProductTreeItem> features = FullFeatures();
                return features.Find(f => f.Name == featureName);
            }
            return null;
        }

        /// <summary>
        /// Элемент дерева компоненты продукта с данным hash
        /// </summary>
        public ProductTreeItem? GetFeatureTreeItem(long hash)
        {
            if (this.Children != null)
            {
                List<ProductTreeItem> features = this.FullFeatures();
                // The null-forgiving operator assumes every collected feature node has a Value.
                return features.Find(f => f.Value!.Hash == hash);
            }
            return null;
        }


        /// <summary>
        /// Элемент Патча с данным кодом из	категории "Патчи"
        /// </summary>
        public ProductTreeItem? GetPatchTreeItem(string packageCode)
        {
            if (this.Children != null)
            {
                // Any category node, not only the patches one, is searched directly. Every other
                // node goes through PatchesCategory via its product node.
                ProductTreeItem? ptchCategory = this.ComponentType == ProductComponentType.category ? this : this.PatchesCategory;
                if (ptchCategory != null && ptchCategory.Children != null)
                    return (ProductTreeItem?)ptchCategory.Children.Find(p =>  p.Value is ProductPatch patch && patch.PatchCode == packageCode );
            }
            return null;
        }

        /// <summary>
        /// Элемент Патча с данным Hash из	категории "Патчи"
        /// </summary>
        public ProductTreeItem? GetPatchTreeItem(long hash)
        {
            if (this.Children != null)
            {
                ProductTreeItem? ptchCategory = this.ComponentType == ProductComponentType.category ? this : this.PatchesCategory;
                if (ptchCategory != null && ptchCategory.Children != null)
                    return (ProductTreeItem?)ptchCategory.Children.Find(p => p.Value is ProductPatch patch && patch.Hash == hash);
            }
            return null;
        }

        /// <summary>
        /// Объект продукта, к котрому относится данный элемент дерева - либо продукт лоа данного элемента, либо продукт верхнего уровня, к которому присоединён данный элемент. 
        /// </summary>
        public ProductInfo? GetProduct()
        {
            // For a product node this returns its own value. Otherwise it climbs Parent links and
            // returns the nearest ancestor product.
            if (this.ComponentType == ProductComponentType.product && this.Value is ProductInfo product)
            {
                return product;
            }
            else
            {
                ProductTreeItem? parent = this.Parent;
                // With a null Parent the first pass skips the check and the loop ends, so a
                // detached non-product node returns null.
                do
                {
                    if (parent != null && parent.ComponentType == ProductComponentType.product && parent.Value is ProductInfo prod)
                    {
                        return prod;
                    }
                    parent = parent?.Parent;
                } while (parent != null);               
            }
            return null;
        }

        /// <summary>
        /// Элемент дерева продукта, соответствующий данному продукту.
        /// </summary>
        public ProductTreeItem? GetProductItem()
        {
            // Same climb as GetProduct, but returns the tree node rather than its value.
            if (this.ComponentType == ProductComponentType.product && this.Value is ProductInfo)
                return this;
            else
            {
                ProductTreeItem? parent = this.Parent;
                do
                {
                    if (parent != null && parent.ComponentType == ProductComponentType.product && parent.Value is ProductInfo product) 
                    {
                        return parent;
                    }
                    parent = parent?.Parent;
                } while (parent != null);
            }
            return null;
        }

        /// <summary>
        /// Loads patch nodes for the product that owns this node, only when that product node shows
        /// none yet. Repeated calls do not duplicate patches once any are present.
        /// </summary>
        public void GetPatches(int hostId, ConsolePGSQLEngine pgEngine, Npgsql.NpgsqlConnection? conn = null)
        {
            ProductTreeItem? ptchCategory = this;
            if (this.ComponentType != ProductComponentType.product)
            {
                ptchCategory = this.GetProductItem();
            }
            // A patches category that exists but is empty still counts as 0, so rows are appended
            // to it.
            if (ptchCategory != null && ptchCategory.PatchesCount == 0)
            {
                if (ptchCategory.Value is ProductInfo product)
                {

                    List<object[]>? patches = pgEngine.GetProductPatches(hostId, product, conn);
                    // With no rows, nothing is created, not even the category, so PatchesCategory
                    // stays null.
                    if (patches != null && patches.Count > 0)
                    {
                        ptchCategory.WaitForChildren();
                        ProductTreeItem? ptchItem = ptchCategory.PatchesCategory;
                        if (ptchItem == null)
                        {
                            // The category is created with the Patches icon. That icon, together
                            // with the category type, is what PatchesCategory searches for later.
                            ProductCategory category = new ProductCategory(ProductTreeSection.pathes.ToName());
                            ptchItem = new ProductTreeItem(category, InstallTreeIcon.Patches, false);
                            ptchCategory.AddChild(ptchItem);
                        }

                        foreach (object[] patch in patches)
                        {
                            // Each row is read positionally: a long from column 0 and strings from
                            // columns 1 to 3, with defaults 0 and "" for values DBLong and
                            // DBString cannot read.
                            ProductPatch prodPatch = new ProductPatch(CommonFunc.DBLong(patch[0], 0), CommonFunc.DBString(patch[1], ""), CommonFunc.DBString(patch[2], ""), CommonFunc.DBString(patch[3], ""));
                            ProductTreeItem prodPatchItem = new ProductTreeItem(prodPatch, InstallTreeIcon.Patch, false);
                            // AddChild wires each patch's condition events to the category, and
                            // through it to the product node.
                            ptchItem.AddChild(prodPatchItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Получает все компоненты продукта типа featuer, загружаемые как составные части для продукта; список состоит из элементов дерева компоненты продукта.
        /// </summary>
        /// <param name="product"> Продукт, для которого загружается состав.</param>
        public static List<ProductTreeItem> GetProductFeatures(ConsolePGSQLEngine pgEngine, ProductInfo product, Npgsql.NpgsqlConnection? conn = null)
        {
            // The product node built here is temporary and is not attached to any tree. The
            // returned feature nodes keep it as their Parent and event target.
            ProductTreeItem loadedProduct = new ProductTreeItem(product, InstallTreeIcon.Nothing, false);
            loadedProduct.WaitForChildren();

            // Host id 0 selects the query without per-host state. GetFeatureTable then marks every
            // feature installed, so every node gets the InstalledFeature icon.
            List<(long Hash, long ParentHash, string Name, string DisplayName, string StructName, bool installState)> features = loadedProduct.GetFeatureTable(product, 0, pgEngine, conn);
            if (features.Count > 0)
            {              
                loadedProduct.GetChildrenFeatures(features, 0);
            }
            // WaitForChildren already ran above, so Children is non-null here and a list, possibly
            // empty, is always returned.
            return loadedProduct.Children?.OfType<ProductTreeItem>().ToList() ?? null!;
        }

        /// <summary>
        /// Загрузка состава продукта на данном элементе дерева.
        /// </summary>
        /// <param name="product"> Продукт, для которого загружается состав продукта. Если не передан, то вызывается GetProduct.
        ///Присоединил к категории элементы TrreeItem, состоящие из компонент продукта.</param>
        /// <remarks> Состав продукта присоединяется к категории "Состав продукта", которая создаётся, если её ещё нет.</remarks>
        public void GetFeatures(int hostId, ConsolePGSQLEngine pgEngine, ProductInfo? product, Npgsql.NpgsqlConnection? conn = null)
        {
            // Loading happens once. If the features category already has direct children, the call
            // returns without querying.
            if (this.FeaturesCount > 0)
                return;

            // Without an explicit product, the nearest product in the Parent chain is used. If
            // there is none, nothing is loaded.
            if (product == null)
                product = this.GetProduct();

            if (product != null)
            {

                List<(long Hash, long ParentHash, string Name, string DisplayName, string StructName, bool installState)> features = this.GetFeatureTable(product, hostId, pgEngine, conn);
                if (features.Count > 0)
                {
                    this.WaitForChildren();
                    ProductTreeItem? ftrItem = this.FeaturesCategory;
                    if (ftrItem == null)
                    {
                        // The features category is attached to this node, not necessarily to the
                        // product node, and it gets the Features icon.
                        ftrItem = new ProductTreeItem(ProductComponentType.category, "Состав продукта", InstallTreeIcon.Features);
                        this.AddChild(ftrItem);
                    }
                    // Starts the recursive build at parent hash 0. Only rows whose ParentHash was
                    // read as 0 become direct children of the category.
                    ftrItem.GetChildrenFeatures(features, 0);
                }
            }
        }

        /// <summary>
        /// Метод рекурсивной загрузки результатов запроса к БД в дерево TreeItem.
        /// </summary>
        private void GetChildrenFeatures(List<(long Hash, long ParentHash, string Name, string DisplayName, string StructName, bool installState)> features, long parentHash)
        {
            if (features.Any(f => f.ParentHash == parentHash))
            {
                this.WaitForChildren();

                foreach (var feature in features.Where(f => f.ParentHash == parentHash))
                {
                    ProductFeature prodFeature = new ProductFeature()
                    {
                        Hash = feature.Hash,
                        Name = feature.Name,
                        DisplayName = string.IsNullOrEmpty(feature.DisplayName) ? feature.Name : feature.DisplayName,
                        StructName = feature.StructName
                    };
                    ProductTreeItem treeItem = new ProductTreeItem(prodFeature, feature.installState ? InstallTreeIcon.InstalledFeature : InstallTreeIcon.NotInstalledFeature, false);
                    this.AddChild(treeItem);
                    treeItem.GetChildrenFeatures(features, feature.Hash);
                }
            }
        }

        /// <summary>
        /// Reads the product's feature hierarchy as flat rows of (hash, parent hash, name, display,
        /// dotted path, state). The rows are limited to the product's installed ids. An empty list
        /// is returned without querying when neither InstalledIds nor InstalledId is set.
        /// </summary>
        private List<(long Hash, long ParentHash, string Name, string DisplayName, string StructName, bool installState)> GetFeatureTable(ProductInfo product, int hostId, ConsolePGSQLEngine pgEngine, Npgsql.NpgsqlConnection? conn = null)
        {
            List<(long Hash, long ParentHash, string Name, string DisplayName, string StructName, bool installState)> features = new List<(long Hash, long ParentHash, string Name, string DisplayName, string StructName, bool installState)> ();
            string condition = string.Empty;
            if (product.InstalledIds != null && product.InstalledIds.Count() > 0)
            {
                // Several ids become an IN list. For example, ids 3 and 7 give "installed_id IN
                // (3,7)"; a single InstalledId of 5 gives "installed_id = 5".
                var ids = string.Join(",", product.InstalledIds);
                condition += (string.IsNullOrEmpty(condition) ? "" : " AND ") + $"installed_id IN ({ids})";
            }
            else
            {
                if (product.InstalledId != 0)
                {
                    condition += $"{(string.IsNullOrEmpty(condition) ? "" : " AND ")}installed_id = {product.InstalledId}";
                }
                else
                {
                    return features;
                }
            }

            string commandText = "";
            // Both queries use the same recursive CTE. It anchors on rows with no parentname, then
            // joins each child by parentname to the parent's name, extending fullName with "."
            // (for example "Root.Child"). DISTINCT collapses rows repeated across several
            // installed ids. The host-0 form returns five columns; the other form also left-joins
            // host_installed_feature for that host and adds installState.
            if (hostId == 0)
                commandText = $"WITH RECURSIVE feature_hierarchy AS (\n" +
                                    $"SELECT f.name, f.display, f.hash, null::bigint as parentHash, f.parentname, f.display::text as fullName\n            " +
                                    $"FROM \n" +
                                    $"    (SELECT installed_id, name, feature_hash as hash, parentname, CASE WHEN display = '' THEN name ELSE display END as display\n" +
                                    $"     FROM installed_feature WHERE {condition} AND coalesce(parentname, '') = '') as f" +
                                    $"\n    \n" +
                                    $"      UNION ALL\n    " +
                                    $"\n    \n" +
                                    $"    SELECT f.name, f.display, f.hash, fh.hash as parentHash, f.parentname, (fh.fullName || '.' || f.display) as fullName\n        " +
                                    $"FROM \n" +
                                    $"   (SELECT installed_id, name, feature_hash as hash, parentname, CASE WHEN display = '' THEN name ELSE display END as display\n" +
                                    $"    FROM installed_feature WHERE {condition}) as f" +
                                    $"\n      " +
                                    $"  INNER JOIN feature_hierarchy fh ON f.parentname = fh.name\n        " +
                                    $"\n" +
                                $")\n" +
                                $"SELECT DISTINCT hash, parentHash, name, display, fullName\n" +
                                $"FROM feature_hierarchy\n" +
                                $"ORDER BY name;";
            else
                commandText = $"WITH RECURSIVE feature_hierarchy AS (\n" +
                                $"SELECT  f.name, f.display, f.hash, null::bigint as parentHash, f.parentname, f.display::text as fullName,\n" +
                                $"        CASE WHEN hif.installed_id IS NOT NULL AND f.hash = ANY(hif.feature_on) THEN true  ELSE false END AS installState\n" +
                                $"FROM \n" +
                                $"    (SELECT installed_id, name, feature_hash as hash, parentname, CASE WHEN display = '' THEN name ELSE display END as display\n" +
                                $"     FROM installed_feature WHERE {condition} AND coalesce(parentname, '') = '') as f" +
                                $"\n " +                                
                                $"   LEFT JOIN host_installed_feature hif ON hif.installed_id = f.installed_id AND hif.hostid = {hostId}\n" +
                                $"\n  " +                               
                                $"  UNION ALL    \n\n" +
                                $"SELECT f.name, f.display, f.hash, fh.hash as parentHash, f.parentname, (fh.fullName || '.' || f.display) as fullName,\n" +
                                $"       CASE WHEN hif.installed_id IS NOT NULL AND f.hash = ANY(hif.feature_on) THEN true ELSE false END AS installState\n        " +
                                $"FROM \n" +
                                $"    (SELECT installed_id, name, feature_hash as hash, parentname, CASE WHEN display = '' THEN name ELSE display END as display\n" +
                                $"     FROM installed_feature WHERE {condition}) as f  " +
                                $"\n      " +
                                $"  INNER JOIN feature_hierarchy fh ON f.parentname = fh.name\n" +                                
                                $"  LEFT JOIN host_installed_feature hif  ON hif.installed_id = f.installed_id AND hif.hostid = {hostId}" +                                
                                $"  \n        " +
                                $"\n" +
                            $")\n" +
                            $"SELECT DISTINCT hash, parentHash, name, display, fullName, installState\n" +
                            $"FROM feature_hierarchy\n" +
                            $"ORDER BY parentHash, name;";

            using (Npgsql.NpgsqlCommand command = new Npgsql.NpgsqlCommand(commandText))
            {
                List<object[]> result = pgEngine.ExecuteReader(command, conn, null, 60, 60, "", "");
                if (result != null && result.Count > 0)
                {
                    // Columns are read by position. Column 4, the dotted fullName path, is stored
                    // as StructName.
                    foreach (object[] row in result)
                    {
                        (long Hash, long ParentHash, string Name, string DisplayName, string StructName, bool installState) feature = (
                            Hash: CommonFunc.DBLong(row[0], 0),
                            ParentHash: CommonFunc.DBLong(row[1], 0),
                            Name: CommonFunc.DBString(row[2], ""),
                            DisplayName: CommonFunc.DBString(row[3], ""),

                            StructName: CommonFunc.DBString(row[4], ""),
                            installState: hostId == 0 || CommonFunc.DBBool(row[5], false)
                        );
                        // Rows with hash 0 are dropped, keeping 0 free as the top-level parent key
                        // used by GetChildrenFeatures.
                        if (feature.Hash != 0) 
                            features.Add(feature);
                    }
                }
            }
            return features;
        }

        /// <summary>
        /// Список TreeItem, состоящий из данного и дочерних элементов
        /// </summary>
        public List<ProductTreeItem> GetFullList(ProductTreeItem? parent = null)
        {
            List<ProductTreeItem> result = new List<ProductTreeItem>();
            result.Add(this);
            if (this.HasChildren)
            {
                foreach (ProductTreeItem item in this.Children!)
                {
                    result.AddRange(item.GetFullList(this));
                }
            }
            return result;
        }

        /// <summary>
        /// The handler that AddChild attaches to a child. It re-raises on this node with the
        /// original item as sender, so listeners at any height see the node that changed, not the
        /// intermediate parent.
        /// </summary>
        public void BubbleUpAddConditionNotify(object? sender, EventArgs eargs)
        {
            if (sender != null)
            {
                if (sender is ProductTreeItem treeItem)
                    this.ThrowAddConditionNotify(treeItem);
            }
        }

        public void BubbleUpRemoveConditionNotify(object? sender, EventArgs eargs)
        {
            if (sender != null && sender is ProductTreeItem treeItem)
            {
                this.ThrowRemoveConditionNotify(treeItem);
            }
        }

        /// <summary>
        /// Unlike the add and remove paths, this forwards the original EventArgs. The DataEventArgs
        /// with its NOTHING or DELETE tag therefore reaches the top unchanged.
        /// </summary>
        public void BubbleUpUpdateConditionsNotify(object? sender, EventArgs eargs)
        {
            if (sender != null && sender is ProductTreeItem treeItem)
            {
                this.UpdateConditionsNotify?.Invoke(treeItem, eargs);
            }
        }

        /// <summary>
        /// Raising on this node starts the bubble chain. Each ancestor's BubbleUp handler raises it
        /// again one level higher.
        /// </summary>
        public void ThrowAddConditionNotify(ProductTreeItem treeItem)
        { 
            this.AddConditionNotify?.Invoke(treeItem, EventArgs.Empty); 
        }

        public void ThrowRemoveConditionNotify(ProductTreeItem treeItem)
        { 
            this.RemoveConditionNotify?.Invoke(treeItem, EventArgs.Empty); 
        }

        /// <summary>
        /// Raises with empty EventArgs, so listeners do not get the DataEventArgs tag that the
        /// Installed setter and DeleteConditions supply.
        /// </summary>
        public void ThrowUpdateConditionsNotify(ProductTreeItem treeItem)
        {
            this.UpdateConditionsNotify?.Invoke(treeItem, EventArgs.Empty);
        }

        /// <summary>
        /// Called from the Selected setter when selecting. A product node is marked Installed
        /// first; setting true clears nothing. Then the add event is raised with this node as
        /// sender. A node without Value raises nothing.
        /// </summary>
        public void AddCondition()
        {
            if (this.Value != null)
            {
                if (this.Value.ComponentType == ProductComponentType.product)
                    this.Installed = true;

                this.ThrowAddConditionNotify(this);
            }
        }

        /// <summary>
        /// Called when deselecting. It only raises the remove event and leaves Installed unchanged;
        /// clearing Installed is done through its setter or DeleteConditions.
        /// </summary>
        public void RemoveCondition()
        {
            if (this.Value != null)
                this.ThrowRemoveConditionNotify(this);
        }
    }

}
