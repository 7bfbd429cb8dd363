/*
 * Tracks which parts of one installed product (the product itself, its features and its patches)
 * are marked as set, as a set of Condition items built from a ProductInfo. The Add methods look
 * for an existing item of the same kind. If one exists they only update its Set flag. Otherwise
 * they create a Condition, subscribe to its SetChangedNotify and raise ConditionsUpdatedNotify
 * with an ADD event. The Remove methods delete the first matching item and raise a DELETE event,
 * while the NotSet methods only clear Set. A Condition raises SetChangedNotify only when Set
 * actually changes, and ProductConditions relays it as SetConditionNotify, so handlers must be
 * attached before items are added.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;

namespace Welletec.GARVANEX.Console.Data;

/// <summary>
/// Продукт для сообщения в файле условий запуска \ завершения консольного приложения
/// </summary>
public class ProductConditions
{
    /// <summary>
    /// Идентификатор продукта
    /// </summary>
    public int InstalledId { get; set; }

    /// <summary>
    /// Идентификаторы объектов установки продукта
    /// </summary>
    public int[] InstalledIds { get; set; } = new int[] { };

    /// <summary>
    /// Hash продукта
    /// </summary>
    public long InstalledHash { get; set; }

    /// <summary>
    /// Hash объектов установки продукта
    /// </summary>
    public long[] InstalledHashes { get; set; } = new long[] { };

    /// <summary>
    /// Название продукта
    /// </summary>
    public string ProductName { get; set; } = string.Empty;

    /// <summary>
    /// Код продукта
    /// </summary>
    public string ProductCode { get; set; } = string.Empty;

    /// <summary>
    /// Код обновления
    /// </summary>
    public string UpgradeCode { get; set; } = string.Empty;

    /// <summary>
    /// Версия продукта
    /// </summary>
    public string ProductVersion { get; set; } = string.Empty;

    /// <summary>
    /// Полное имя продукта
    /// </summary>
    public string FullName { get; set; } = string.Empty;

    /// <summary>
    /// Установленные компоненты
    /// </summary>
    public long[] ProductFeatures { get; set; } = new long[] { };

    /// <summary>
    /// Является ли продукт Unix
    /// </summary>
    public bool IsUnix { get; set; } = false;

    /// <summary>
    /// Основная версия
    /// </summary>
    public int VersionMajor { get; set; }

    /// <summary>
    /// Дополнительная версия
    /// </summary>
    public int VersionMinor { get; set; }

    /// <summary>
    /// Номер билда
    /// </summary>
    public string VersionBuild { get; set; }

    /// <summary>
    /// Номер ревизии
    /// </summary>
    public string VersionRevision { get; set; }

    /// <summary>
    /// Признак отображения дочерних элементов в дереве продукте
    /// </summary>
    public bool IsExpanded { get; set; } = true;

    /// <summary>
    /// Элементы дерева продукта
    /// </summary>
    public HashSet<Condition> Items { get; set; } = new();

    /// <summary>
    /// Raised after an item is added to or removed from Items, with DataEventArgs carrying ADD or
    /// DELETE, the item name and "CurrentUser"; when nobody is subscribed the null-conditional
    /// invoke does nothing.
    /// </summary>
    public event EventHandler ConditionsUpdatedNotify;
    /// <summary>
    /// Relays Set changes of the Condition items this class created; the sender passed on is the
    /// Condition, not this object.
    /// </summary>
    public event EventHandler SetConditionNotify;

    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductConditions()
    {
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductConditions(ProductInfo product)
    {
        // Copies identity and version data from the product; the single InstalledHash comes from
        // the component Hash, and VersionBuild and VersionRevision are not filled here.
        InstalledId = product.InstalledId;
        InstalledIds = product.InstalledIds;
        InstalledHash = product.Hash;
        InstalledHashes = product.InstalledHashes;
        IsUnix = product.IsUnix;
        FullName = product.FullName;
        ProductName = product.Name;
        ProductCode = product.ProductCode;
        // The version string comes from the Version built out of the four numeric parts, not from
        // the product's OriginalVersion text.
        ProductVersion = product.ProductVersion.ToString();
        UpgradeCode = product.UpgradeCode;
        VersionMajor = product.VersionMajor;
        VersionMinor = product.VersionMinor;
        // Starts with no items; a product condition exists only after AddProduct is called.
        Items = new HashSet<Condition>();
    }

    /// <summary>
    /// Handler attached to every Condition created by the Add methods; it forwards the original
    /// sender and arguments unchanged.
    /// </summary>
    public void OnConditionSetChange(object sender, EventArgs eargs)
    {
        SetConditionNotify?.Invoke(sender, eargs);
    }

    /// <summary>
    /// Features are matched by type and hash, so calling again with the same hash only updates Set
    /// and raises no ConditionsUpdatedNotify.
    /// </summary>
    public void AddFeature(long hash, string featureName, string featureDisplayName, bool set)
    {
        var condition = Items.Where(f => (f.ComponentType == ProductComponentType.feature) && f.Hash == hash)
            .FirstOrDefault();
        if (condition != null)
        {
            condition.Set = set;
            return;
        }
        else
        {
            // Set is assigned before the handler is attached at the next step, so the initial
            // value never fires SetConditionNotify; a new Condition also starts with Set true.
            condition = new Condition(ProductComponentType.feature);
            condition.Hash = hash;
            condition.Name = featureName;
            condition.DisplayName = featureDisplayName;
            condition.Set = set;
            condition.SetChangedNotify += OnConditionSetChange;
            Items.Add(condition);
            ConditionsUpdatedNotify?.Invoke(
               this,
               new DataEventArgs(INTERNAL_EVENT.ADD, featureName, "CurrentUser", false, false));
        }
    }

    /// <summary>
    /// Removes only the first feature with that technical name.
    /// </summary>
    public void RemoveFeature(string featureName)
    {
        foreach (var item in Items)
            if (item.ComponentType == ProductComponentType.feature && item.Name.Equals(featureName))
            {
                // The break right after Remove is required: continuing to enumerate the HashSet
                // after changing it would throw InvalidOperationException.
                Items.Remove(item);
                ConditionsUpdatedNotify?.Invoke(
                  this,
                  new DataEventArgs(INTERNAL_EVENT.DELETE, featureName, "CurrentUser", false, false));
                break;
            }
    }

    /// <summary>
    /// Same as the name-based overload but matched by hash; the event reports the removed item's
    /// Name.
    /// </summary>
    public void RemoveFeature(long hash)
    {
        foreach (var item in Items)
            if (item.ComponentType == ProductComponentType.feature && item.Hash == hash)
            {
                Items.Remove(item);
                ConditionsUpdatedNotify?.Invoke(
                  this,
                  new DataEventArgs(INTERNAL_EVENT.DELETE, item.Name, "CurrentUser", false, false));
                break;
            }
    }

    /// <summary>
    /// Clears Set on the product item if one exists; this raises SetConditionNotify only when the
    /// item was set before.
    /// </summary>
    public void ProductNotSet()
    {
        var condition = Items.Where(i => i.ComponentType == ProductComponentType.product).FirstOrDefault();
        if (condition != null)
            condition.Set = false;
    }

    /// <summary>
    /// Matches by technical Name, not DisplayName; nothing happens when no such feature exists.
    /// </summary>
    public void FeatureNotSet(string featureName)
    {
        var condition = Items
            .Where(f => f.ComponentType == ProductComponentType.feature && f.Name.Equals(featureName))
            .FirstOrDefault();
        if (condition != null)
            condition.Set = false;
    }

    /// <summary>
    /// Patches are located here by PackageCode, while AddPatch matches them by hash.
    /// </summary>
    public void PatchNotSet(string patchPackageCode)
    {
        var condition = Items.Where(p => p.ComponentType == ProductComponentType.patch
                         && p.PackageCode.Equals(patchPackageCode)).FirstOrDefault();
        if (condition != null)
            condition.Set = false;
    }

    /// <summary>
    /// Keeps at most one product item: any existing product condition is reused regardless of
    /// productName, and only its Set flag changes.
    /// </summary>
    public void AddProduct(string productName, bool set)
    {
        var product = Items.ToList().Find(i => i.ComponentType == ProductComponentType.product);
        if (product != null)
        {
            product.Set = set;
            return;
        }
        else
        {
            product = new Condition(ProductComponentType.product);
            product.Name = productName;
            product.DisplayName = productName;
            product.Set = set;
            product.SetChangedNotify += OnConditionSetChange;
            Items.Add(product);
            // The ADD event reports the ProductName property set by the constructor, not the
            // productName argument.
            ConditionsUpdatedNotify?.Invoke(
               this,
               new DataEventArgs(INTERNAL_EVENT.ADD, ProductName, "CurrentUser", false, false));
        }
    }

    /// <summary>
    /// Removes the first product item and raises DELETE with that item's Name.
    /// </summary>
    public void RemoveProduct()
    {
        foreach (var item in Items)
            if (item.ComponentType == ProductComponentType.product)
            {
                Items.Remove(item);
                ConditionsUpdatedNotify?.Invoke(
                  this,
                  new DataEventArgs(INTERNAL_EVENT.DELETE, item.Name, "CurrentUser", false, false));
                break;
            }
    }

    /// <summary>
    /// DisplayName is left empty for patches, so Condition.FullName falls back to the patch Name.
    /// </summary>
    public void AddPatch(long hash, string patchPackageCode, string patchName, bool set)
    {
        var condition = Items.Where(p => (p.ComponentType == ProductComponentType.patch) && p.Hash == hash)
            .FirstOrDefault();
        if (condition != null)
        {
            condition.Set = set;
            return;
        }
        else
        {
            condition = new Condition(ProductComponentType.patch);
            condition.Hash = hash;
            condition.PackageCode = patchPackageCode;
            condition.Name = patchName;
            condition.Set = set;
            condition.SetChangedNotify += OnConditionSetChange;
            Items.Add(condition);
            ConditionsUpdatedNotify?.Invoke(
               this,
               new DataEventArgs(INTERNAL_EVENT.ADD, patchName, "CurrentUser", false, false));
        }
    }

    /// <summary>
    /// Removes the first patch whose PackageCode equals the given code and raises DELETE with its
    /// Name.
    /// </summary>
    public void RemovePatch(string patchPackageCode)
    {
        foreach (var item in Items)
            if (item.ComponentType == ProductComponentType.patch && item.PackageCode.Equals(patchPackageCode))
            {
                Items.Remove(item);
                ConditionsUpdatedNotify?.Invoke(
                  this,
                  new DataEventArgs(INTERNAL_EVENT.DELETE, item.Name, "CurrentUser", false, false));
                break;
            }
    }
}

/// <summary>
/// Дочерний элемент дерева продукта
/// </summary>
public class Condition
{
    /// <summary>
    /// Родитель элемента
    /// </summary>
    public ProductComponent Owner { get; set; }

    /// <summary>
    /// Тип элемента
    /// </summary>
    public ProductComponentType ComponentType { get; } = ProductComponentType.product;

    /// <summary>
    /// Plain data carried with the item; nothing in these classes reads it.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// Hash
    /// </summary>
    public long Hash { get; set; }

    /// <summary>
    /// Filled with a new GUID only by the typed constructor; the parameterless constructor leaves
    /// it empty and the type as product.
    /// </summary>
    public string UID { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string DisplayName { get; set; } = string.Empty;

    public string PackageCode { get; set; } = string.Empty;

    /// <summary>
    /// Полное имя элемента
    /// </summary>
    public string FullName
    {
        get
        {
            // A product label always uses DisplayName, while other kinds fall back to Name when
            // DisplayName is empty; for example, a patch named "KB1" with no DisplayName yields
            // Обновление "KB1".
            if (ComponentType == ProductComponentType.product)
                return $"Продукт \"{DisplayName}\"";
            else if (ComponentType == ProductComponentType.patch)
                return $"Обновление \"{(DisplayName.Empty() ? Name : DisplayName)}\"";
            else if (ComponentType == ProductComponentType.feature)
                return $"Компонент \"{(DisplayName.Empty() ? Name : DisplayName)}\"";
            else
                return $"\"{(DisplayName.Empty() ? Name : DisplayName)}\"";
        }
    }

    /// <summary>
    /// Defaults to true, so a newly created item counts as set until told otherwise.
    /// </summary>
    private bool set = true;

    /// <summary>
    /// Статус установки объекта
    /// </summary>
    public bool Set
    {
        get
        {
            return set;
        }

        set
        {
            // Assigning the current value again is ignored, so handlers see only real changes.
            if (set != value)
            {
                set = value;
                SetChangedNotify?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Subscribed by ProductConditions for the items it creates; other code may attach too.
    /// </summary>
    public event EventHandler SetChangedNotify;

    /// <summary>
    /// Конструктор
    /// </summary>
    public Condition()
    {
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public Condition(ProductComponentType componentType)
    {
        // ComponentType has no setter, so the kind can be chosen only here.
        ComponentType = componentType;
        UID = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Изменяет состояние элемента с продукцией (компоненты, обновления, продукты)
    /// </summary>
    /// <param name="value">Присвоить элементу установки (true/false)</param>
    /// <param name="reason">Причина изменения статуса элемента</param>
    public void SetSet(bool value, string reason)
    {
        // Applies the same change-only rule and raises the same event as the Set setter.
        if (set != value)
        {
            set = value;
            SetChangedNotify?.Invoke(this, EventArgs.Empty);
        }
    }
}
