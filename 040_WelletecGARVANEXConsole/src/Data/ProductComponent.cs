using Welletec.GARVANEX.Common;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Console.Data;

/// <summary>
/// Компонент дистрибутива
/// </summary>
public abstract class ProductComponent
{
    /// <summary>
    /// Hash
    /// </summary>
    public long Hash { get; set; }

    /// <summary>
    /// Техническое имя
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Отображаемое имя
    /// </summary>
    public string DisplayName { get; set; } = string.Empty;

    /// <summary>
    /// Код пакета
    /// </summary>
    public string PackageCode { get; set; } = string.Empty;

    /// <summary>
    /// Тип компонента
    /// </summary>
    public abstract ProductComponentType ComponentType { get; }

    /// <summary>
    /// Полное имя
    /// </summary>
    public abstract string FullName { get; }

    public int Id { get; set; }
}

/// <summary>
/// Информация о продукте дистрибутива
/// </summary>
public class ProductInfo : ProductComponent
{
    /// <summary>
    /// Тип компонента
    /// </summary>
    public override ProductComponentType ComponentType
    {
        get { return ProductComponentType.product; }
    }

    /// <summary>
    /// Идентификатор объекта установки
    /// </summary>
    public int InstalledId { get; set; }

    /// <summary>
    /// Идентификаторы объектов установки
    /// </summary>
    public int[] InstalledIds { get; set; }

    /// <summary>
    /// Hash объекта установки
    /// </summary>
    public long InstalledHash { get; set; }

    /// <summary>
    /// Hash объектов установки
    /// </summary>
    public long[] InstalledHashes { get; set; }

    /// <summary>
    /// Код продукта
    /// </summary>
    public string ProductCode
    {
        get
        {
            // The code is stored as a Guid, so it reads back in "D" form: lowercase, hyphenated
            // and without braces, whatever form was assigned.
            return uidProductCode.ToString("D");
        }

        set
        {
            // new Guid throws FormatException for text that is not a GUID and
            // ArgumentNullException for null, so every constructor that sets ProductCode can
            // throw.
            uidProductCode = new Guid(value);
        }
    }

    /// <summary>
    /// Код обновления
    /// </summary>
    public string UpgradeCode
    {
        get
        {
            return uidUpgradeCode.ToString("D");
        }

        set
        {
            // This uses the same parsing, exceptions and normalisation as ProductCode.
            uidUpgradeCode = new Guid(value);
        }
    }

    /// <summary>
    /// Хеш msi пакета
    /// </summary>
    public string md5 { get; set; } = string.Empty;

    /// <summary>
    /// Полное имя продукта
    /// </summary>
    public override string FullName
    {
        get
        {
            return $"{NameWithoutVersion()}{(ManyLang ? " " + Common.CommonFunc.LangName(Language) : "")}  (v{OriginalVersion})";
        }
    }

    /// <summary>
    /// Наш ли это продукт
    /// </summary>
    public bool IsWelletecProduct { get; set; } = false;

    /// <summary>
    /// Отображаемое имя продукта без версии
    /// </summary>
    public string NameWithoutVersion()
    {
        var replacement = " ";
        // Only four-part dotted numbers with 1 to 10 digits per part are replaced, so "1.2.3"
        // stays in the name. Every match becomes a single space.
        var regex = new Regex(@"\d{1,10}\.\d{1,10}\.\d{1,10}\.\d{1,10}");
        return regex.Replace(Name, replacement);
    }

    /// <summary>
    /// Признак Unix системы
    /// </summary>
    public bool IsUnix { get; set; } = false;

    /// <summary>
    /// Признак быстрого удаления
    /// </summary>
    public bool Quiet_Uninstall { get; set; } = false;

    /// <summary>
    /// Пользователь для установки продукта
    /// </summary>
    public string InstallForUser { get; set; } = string.Empty;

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
    public int VersionBuild { get; set; }

    /// <summary>
    /// Номер ревизии
    /// </summary>
    public int VersionRevision { get; set; }

    /// <summary>
    /// Версия
    /// </summary>
    public Version ProductVersion
    {
        // A new object is built on every read from the four integer fields; OriginalVersion plays
        // no part.
        get { return new VersionInfo(VersionMajor, VersionMinor, VersionBuild, VersionRevision).Version; }
    }

    /// <summary>
    /// Версия
    /// </summary>
    public VersionInfo ProductVersionInfo
    {
        get { return new VersionInfo(VersionMajor, VersionMinor, VersionBuild, VersionRevision); }
    }

    /// <summary>
    /// Тип установщика продукта
    /// </summary>
    public Installers Installer { get; set; } = Installers.Unknown;

    public Guid uidProductCode { get; set; } = Guid.Empty;
    public Guid uidUpgradeCode { get; set; } = Guid.Empty;

    /// <summary>
    /// Тот же код продукта для разных мажорных/минорных версий
    /// </summary>
    public bool OneProductCodeForMultipleMajorMinor { get; set; } = false;

    /// <summary>
    /// Тот же код продукта для 32-х и 64-х версий
    /// </summary>
    public bool OneProductCodeForIsX64 { get; set; } = false;

    /// <summary>
    /// Язык
    /// </summary>
    public int Language { get; set; }
    public string OriginalVersion { get; set; } = string.Empty;
    public bool ManyLang { get; set; } = false;
    public bool IsX64 { get; set; } = false;

    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductInfo(
       int installedId,
       long installedHash,
       string productName,
       string productCode,
       string upgradeCode,
       string productVersion,
       int versionMajor,
       int versionMinor,
       int versionBuild,
       int versionRevision)
    {
        InstalledId = installedId;
        // Wrapping the single id and hash keeps both arrays non-null and in step with InstalledId
        // and InstalledHash.
        InstalledIds = new int[] { installedId };
        InstalledHash = installedHash;
        InstalledHashes = new long[] { installedHash };
        Name = productName;
        DisplayName = Name;
        ProductCode = productCode;
        UpgradeCode = upgradeCode;
        VersionMajor = versionMajor;
        VersionMinor = versionMinor;
        VersionBuild = versionBuild;
        VersionRevision = versionRevision;
        OriginalVersion = productVersion;
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductInfo(StorageItem product)
    {
        InstalledId = product.InstalledId;
        // The arrays are taken as they are, not copied.
        InstalledIds = product.InstalledIds;
        InstalledHash = product.InstalledHash;
        InstalledHashes = product.InstalledHashes;
        Name = product.Name;
        DisplayName = Name;
        // The Guid codes go through ToString and are parsed back by the setters.
        ProductCode = product.ProductCode.ToString();
        UpgradeCode = product.UpgradeCode.ToString();
        // A null Version leaves major and minor at 0 and OriginalVersion empty. Build and revision
        // are not read here and stay 0.
        VersionMajor = product.Version != null ? product.Version.Major : 0;
        VersionMinor = product.Version != null ? product.Version.Minor : 0;
        OriginalVersion = product.Version?.ToString() ?? "";
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductInfo(
       int[] installedIds,
       long[] hashes,
       string productName,
       string productCode,
       string upgradeCode,
       string productVersion,
       int versionMajor,
       int versionMinor,
       int versionBuild,
       int versionRevision)
    {
        InstalledIds = installedIds;
        // FirstOrDefault gives 0 for an empty array, and a null array throws
        // ArgumentNullException.
        InstalledId = installedIds.FirstOrDefault();
        InstalledHashes = hashes;
        InstalledHash = InstalledHashes.FirstOrDefault();
        Name = productName;
        DisplayName = Name;
        ProductCode = productCode;
        UpgradeCode = upgradeCode;
        VersionMajor = versionMajor;
        VersionMinor = versionMinor;
        VersionBuild = versionBuild;
        VersionRevision = versionRevision;
        OriginalVersion = productVersion;
    }

    /// <summary>
    /// This overload does not override object.Equals, so HashSet, Dictionary and == ignore it.
    /// Codes compare in normalised "D" form, and language, bitness and OriginalVersion are not
    /// compared.
    /// </summary>
    public bool Equals(ProductInfo? other)
    {
        if (other == null)
        {
            return false;
        }

        return Name.Equals(other.Name)
            && DisplayName.Equals(other.DisplayName)
            && Name == other.Name
            && ProductCode.Equals(other.ProductCode)
            && ProductVersion.Equals(other.ProductVersion);
    }
}

/// <summary>
/// Категория компонентов дистрибутива
/// </summary>
public class ProductCategory : ProductComponent
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductCategory(string name)
    {
        Name = name;
        DisplayName = name;
    }

    /// <summary>
    /// Тип компонента
    /// </summary>
    public override ProductComponentType ComponentType
    {
        get { return ProductComponentType.category; }
    }

    /// <summary>
    /// Полное имя
    /// </summary>
    public override string FullName
    {
        // Categories always have an empty full name.
        get { return ""; }
    }
}

/// <summary>
/// Свойство дистрибутива
/// </summary>
public class ProductProperty : ProductComponent
{
    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductProperty(string name)
    {
        Name = name;
        DisplayName = name;
    }

    /// <summary>
    /// Тип компонента
    /// </summary>
    public override ProductComponentType ComponentType
    {
        get { return ProductComponentType.property; }
    }

    /// <summary>
    /// Полное имя
    /// </summary>
    public override string FullName
    {
        get { return DisplayName; }
    }
}

/// <summary>
/// Компонент дистрибутива
/// </summary>
public class ProductFeature : ProductComponent
{
    /// <summary>
    /// Тип компонента
    /// </summary>
    public override ProductComponentType ComponentType
    {
        get { return ProductComponentType.feature; }
    }

    /// <summary>
    /// Полное имя
    /// </summary>
    public override string FullName
    {
        get { return DisplayName; }
    }

    /// <summary>
    /// The state starts null, which is kept distinct from false.
    /// </summary>
    private bool? _selectedstate = null;

    /// <summary>
    /// Состояние узла
    /// </summary>
    public bool? SelectedState { get { return _selectedstate; } set { _selectedstate = value; } }

    /// <summary>
    /// Имя Структуры (из swix)
    /// </summary>
    public string StructName { get; set; } = string.Empty;
}

/// <summary>
/// Обновление дистрибутива
/// </summary>
public class ProductPatch : ProductComponent
{
    /// <summary>
    /// Тип компонента
    /// </summary>
    public override ProductComponentType ComponentType
    {
        get { return ProductComponentType.patch; }
    }

    /// <summary>
    /// Полное имя
    /// </summary>
    public override string FullName
    {
        get { return DisplayName; }
    }

    /// <summary>
    /// Код обновления
    /// </summary>
    public string PatchCode { get; set; } = string.Empty;

    /// <summary>
    /// Версия продукта
    /// </summary>
    public string ProductVersion { get; set; } = string.Empty;

    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductPatch(long hash, string name, string patchCode, string productVersion)
    {
        Hash = hash;
        Name = name;
        PatchCode = patchCode;
        ProductVersion = productVersion;
        // DisplayName is built once here, so "Fix" with version "2.1" gives "Fix v.2.1". Later
        // changes to Name or ProductVersion do not update it.
        DisplayName = Name + " v." + ProductVersion;
    }
}
