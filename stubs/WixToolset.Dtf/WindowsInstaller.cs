// Stand-in for WixToolset.Dtf.WindowsInstaller (not served by NuGet here): the members the GARVANEX code calls,
// as thin P/Invoke wrappers over msi.dll. Windows only; on Linux the callers' own Linux branches run and never reach it.
using System.Runtime.InteropServices;
using System.Text;

namespace WixToolset.Dtf.WindowsInstaller
{
    [Flags] public enum InstallUIOptions { NoChange = 0, Default = 1, Silent = 2, Basic = 3, Reduced = 4, Full = 5, HideCancel = 0x20, ProgressOnly = 0x40, EndDialog = 0x80, SourceResolutionOnly = 0x100 }
    [Flags] public enum InstallLogModes { None = 0, FatalExit = 1, Error = 2, Warning = 4, User = 8, Info = 0x10, ResolveSource = 0x40, OutOfDiskSpace = 0x80, ActionStart = 0x100, ActionData = 0x200, CommonData = 0x800, PropertyDump = 0x400, Verbose = 0x1000, ExtraDebug = 0x2000, Progress = 0x400 }
    public enum DatabaseOpenMode { ReadOnly = 0, Transact = 1, Direct = 2, Create = 3, CreateDirect = 4 }
    [Flags] public enum UserContexts { None = 0, UserManaged = 1, UserUnmanaged = 2, Machine = 4, All = 7 }
    [Flags] public enum PatchStates { None = 0, Applied = 1, Superseded = 2, Obsoleted = 4, Registered = 8, All = 15 }
    public enum InstallState { NotUsed = -7, BadConfig = -6, Incomplete = -5, SourceAbsent = -4, MoreData = -3, InvalidArgument = -2, Unknown = -1, Broken = 0, Advertised = 1, Removed = 1, Absent = 2, Local = 3, Source = 4, Default = 5 }
    public enum InstallMessage { FatalExit = 0, Error = 0x01000000, Warning = 0x02000000, User = 0x03000000, Info = 0x04000000, ActionStart = 0x08000000, ActionData = 0x09000000, Progress = 0x0A000000, CommonData = 0x0B000000 }
    public enum MessageResult { Error = -1, None = 0, OK = 1, Cancel = 2, Abort = 3, Retry = 4, Ignore = 5, Yes = 6, No = 7 }
    public enum MessageButtons { OK = 0, OKCancel = 1, AbortRetryIgnore = 2, YesNoCancel = 3, YesNo = 4, RetryCancel = 5 }
    public enum MessageIcon { None = 0, Error = 0x10, Question = 0x20, Warning = 0x30, Information = 0x40 }
    public enum MessageDefaultButton { Button1 = 0, Button2 = 0x100, Button3 = 0x200 }

    public delegate MessageResult ExternalUIHandler(InstallMessage messageType, string message, MessageButtons buttons, MessageIcon icon, MessageDefaultButton defaultButton);
    public delegate MessageResult ExternalUIRecordHandler(InstallMessage messageType, Record messageRecord, MessageButtons buttons, MessageIcon icon, MessageDefaultButton defaultButton);

    public class InstallerException : Exception
    {
        public InstallerException(int errorCode) : base($"Windows Installer error {errorCode}") => ErrorCode = errorCode;
        public int ErrorCode { get; }
        internal static void Check(uint rc) { if (rc == 3010 || rc == 1641) Installer.RebootRequired = true; else if (rc != 0) throw new InstallerException((int)rc); }
    }

    internal static class Msi
    {
        const string D = "msi.dll";
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiEnableLogW(int mode, string? file, int attrs);
        [DllImport(D)] internal static extern int MsiSetInternalUI(int level, IntPtr hwnd);
        [DllImport(D)] internal static extern int MsiSetExternalUIRecord(RecordCallback? h, int filter, IntPtr ctx, IntPtr prev);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiInstallProductW(string package, string? cmd);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiApplyPatchW(string patch, string? product, int type, string? cmd);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiEnumProductsW(uint index, StringBuilder code);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiGetProductInfoW(string code, string prop, StringBuilder? val, ref uint len);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiEnumFeaturesW(string code, uint index, StringBuilder feature, StringBuilder? parent);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern int MsiQueryFeatureStateW(string code, string feature);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiEnumPatchesExW(string? product, string? sid, int ctx, int filter, uint index, StringBuilder patch, StringBuilder target, out int outCtx, StringBuilder? outSid, IntPtr sidLen);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiGetPatchInfoExW(string patch, string product, string? sid, int ctx, string prop, StringBuilder? val, ref uint len);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiOpenDatabaseW(string path, IntPtr mode, out IntPtr h);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiDatabaseOpenViewW(IntPtr db, string query, out IntPtr view);
        [DllImport(D)] internal static extern uint MsiViewExecute(IntPtr view, IntPtr rec);
        [DllImport(D)] internal static extern uint MsiViewFetch(IntPtr view, out IntPtr rec);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiRecordGetStringW(IntPtr rec, uint field, StringBuilder? val, ref uint len);
        [DllImport(D)] internal static extern uint MsiCloseHandle(IntPtr h);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiGetSummaryInformationW(IntPtr db, string? path, uint updates, out IntPtr h);
        [DllImport(D, CharSet = CharSet.Unicode)] internal static extern uint MsiSummaryInfoGetPropertyW(IntPtr h, uint prop, out uint type, out int i, IntPtr ft, StringBuilder? val, ref uint len);
        internal delegate int RecordCallback(IntPtr ctx, uint type, IntPtr rec);

        /// <summary>Reads a string through the usual msi.dll "ask for the length, then read" pair of calls.</summary>
        internal static string Str(Func<StringBuilder, uint, (uint rc, uint len)> call)
        {
            var sb = new StringBuilder(256);
            var (rc, len) = call(sb, (uint)sb.Capacity);
            if (rc == 234) { sb = new StringBuilder((int)len + 1); (rc, _) = call(sb, len + 1); }
            return rc == 0 ? sb.ToString() : "";
        }
    }

    public static class Installer
    {
        static Msi.RecordCallback? _callback;
        public static bool RebootRequired { get; internal set; }
        public static void EnableLog(InstallLogModes logModes, string? logFile) => EnableLog(logModes, logFile, false, true);
        public static void EnableLog(InstallLogModes logModes, string? logFile, bool append, bool flushEveryLine) =>
            InstallerException.Check(Msi.MsiEnableLogW((int)logModes, logFile, (append ? 1 : 0) | (flushEveryLine ? 2 : 0)));
        public static InstallUIOptions SetInternalUI(InstallUIOptions uiOptions) => (InstallUIOptions)Msi.MsiSetInternalUI((int)uiOptions, IntPtr.Zero);
        public static void SetExternalUI(ExternalUIRecordHandler handler, InstallLogModes messageFilter)
        {
            _callback = (ctx, type, rec) => (int)handler((InstallMessage)(type & 0xFF000000), new Record(rec, false),
                (MessageButtons)(type & 0xF), (MessageIcon)(type & 0xF0), (MessageDefaultButton)(type & 0xF00));
            Msi.MsiSetExternalUIRecord(_callback, (int)messageFilter, IntPtr.Zero, IntPtr.Zero);
        }
        public static void InstallProduct(string packagePath, string? commandLine) => InstallerException.Check(Msi.MsiInstallProductW(packagePath, commandLine));
        public static void ApplyPatch(string patchPackage, string? commandLine) => InstallerException.Check(Msi.MsiApplyPatchW(patchPackage, null, 0, commandLine));
    }

    public class FeatureInstallation
    {
        internal FeatureInstallation(string product, string name) { ProductCode = product; FeatureName = name; }
        public string ProductCode { get; }
        public string FeatureName { get; }
        public InstallState State => (InstallState)Msi.MsiQueryFeatureStateW(ProductCode, FeatureName);
    }

    public class ProductInstallation
    {
        public ProductInstallation(string productCode) => ProductCode = productCode;
        public string ProductCode { get; }
        public static IEnumerable<ProductInstallation> AllProducts
        {
            get
            {
                var sb = new StringBuilder(39);
                for (uint i = 0; Msi.MsiEnumProductsW(i, sb) == 0; i++) yield return new ProductInstallation(sb.ToString());
            }
        }
        public string this[string property] => Msi.Str((sb, len) => (Msi.MsiGetProductInfoW(ProductCode, property, sb, ref len), len));
        public bool IsInstalled => !string.IsNullOrEmpty(this["VersionString"]);
        public string ProductName => this["InstalledProductName"];
        public Version? ProductVersion => Version.TryParse(this["VersionString"], out var v) ? v : null;
        public string? LocalPackage => this["LocalPackage"] is { Length: > 0 } s ? s : null;
        public string AdvertisedPackageCode => this["PackageCode"];
        public string AdvertisedLanguage => this["Language"];
        public string UserSid => "";
        public string InstallLocation => this["InstallLocation"];
        public string InstallSource => this["InstallSource"];
        public DateTime InstallDate => DateTime.TryParseExact(this["InstallDate"], "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var d) ? d : DateTime.MinValue;
        public IEnumerable<FeatureInstallation> Features
        {
            get
            {
                var sb = new StringBuilder(64);
                for (uint i = 0; Msi.MsiEnumFeaturesW(ProductCode, i, sb, null) == 0; i++) yield return new FeatureInstallation(ProductCode, sb.ToString());
            }
        }
    }

    public class PatchInstallation
    {
        readonly string _product; readonly int _context;
        PatchInstallation(string patch, string product, int context) { PatchCode = patch; _product = product; _context = context; }
        public string PatchCode { get; }
        public static IEnumerable<PatchInstallation> GetPatches(string? patchCode, string? targetProductCode, string? userSid, UserContexts context, PatchStates states)
        {
            var patch = new StringBuilder(39); var target = new StringBuilder(39);
            for (uint i = 0; Msi.MsiEnumPatchesExW(targetProductCode, userSid, (int)context, (int)states, i, patch, target, out int ctx, null, IntPtr.Zero) == 0; i++)
                if (patchCode is null || patchCode.Equals(patch.ToString(), StringComparison.OrdinalIgnoreCase))
                    yield return new PatchInstallation(patch.ToString(), target.ToString(), ctx);
        }
        string Info(string prop) => Msi.Str((sb, len) => (Msi.MsiGetPatchInfoExW(PatchCode, _product, null, _context, prop, sb, ref len), len));
        public string DisplayName => Info("DisplayName");
        public string LocalPackage => Info("LocalPackage");
        public PatchStates State => int.TryParse(Info("State"), out int s) ? (PatchStates)(1 << (s - 1)) : PatchStates.None;
        public bool IsObsoleted => State == PatchStates.Obsoleted;
        public bool IsSuperseded => State == PatchStates.Superseded;
        public DateTime InstallDate => DateTime.TryParseExact(Info("InstallDate"), "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var d) ? d : DateTime.MinValue;
    }

    public class Record : IDisposable
    {
        IntPtr _h; readonly bool _owned;
        internal Record(IntPtr h, bool owned = true) { _h = h; _owned = owned; }
        public string GetString(int field) { var h = _h; return Msi.Str((sb, len) => (Msi.MsiRecordGetStringW(h, (uint)field, sb, ref len), len)); }
        public void Close() { if (_owned && _h != IntPtr.Zero) Msi.MsiCloseHandle(_h); _h = IntPtr.Zero; }
        public void Dispose() => Close();
    }

    public class View : IDisposable
    {
        IntPtr _h;
        internal View(IntPtr h) => _h = h;
        public void Execute() => InstallerException.Check(Msi.MsiViewExecute(_h, IntPtr.Zero));
        public Record? Fetch() => Msi.MsiViewFetch(_h, out IntPtr r) == 0 ? new Record(r) : null;
        public void Close() { if (_h != IntPtr.Zero) Msi.MsiCloseHandle(_h); _h = IntPtr.Zero; }
        public void Dispose() => Close();
    }

    public class SummaryInfo
    {
        readonly IntPtr _db;
        internal SummaryInfo(IntPtr db) => _db = db;
        string Get(uint prop)
        {
            InstallerException.Check(Msi.MsiGetSummaryInformationW(_db, null, 0, out IntPtr h));
            try { return Msi.Str((sb, len) => (Msi.MsiSummaryInfoGetPropertyW(h, prop, out _, out _, IntPtr.Zero, sb, ref len), len)); }
            finally { Msi.MsiCloseHandle(h); }
        }
        public string Author => Get(4);
        public string Template => Get(7);
    }

    public class Database : IDisposable
    {
        protected IntPtr Handle;
        public Database(string filePath, DatabaseOpenMode mode) => InstallerException.Check(Msi.MsiOpenDatabaseW(filePath, (IntPtr)(int)mode, out Handle));
        public View OpenView(string sql)
        {
            InstallerException.Check(Msi.MsiDatabaseOpenViewW(Handle, sql, out IntPtr v));
            return new View(v);
        }
        public SummaryInfo SummaryInfo => new(Handle);
        public void Close() { if (Handle != IntPtr.Zero) Msi.MsiCloseHandle(Handle); Handle = IntPtr.Zero; }
        public void Dispose() => Close();
    }
}

namespace WixToolset.Dtf.WindowsInstaller.Package
{
    public class InstallPackage : Database
    {
        public InstallPackage(string packagePath, DatabaseOpenMode openMode) : base(packagePath, openMode) => Property = new(this);
        public PropertyIndexer Property { get; }
        public class PropertyIndexer
        {
            readonly InstallPackage _p;
            internal PropertyIndexer(InstallPackage p) => _p = p;
            public string this[string name]
            {
                get
                {
                    using var view = _p.OpenView("SELECT `Value` FROM `Property` WHERE `Property` = '" + name.Replace("'", "''") + "'");
                    view.Execute();
                    using var rec = view.Fetch();
                    return rec?.GetString(1) ?? "";
                }
            }
        }
    }
}
