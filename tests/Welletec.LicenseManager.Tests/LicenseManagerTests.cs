using System.Reflection;
using System.Runtime.InteropServices;
using grdlic;
using Welletec;
using Xunit;

namespace LicenceTests;

/// <summary>
/// With no dongle and no licence every licence call is refused with the library's own status and text.
/// license.ini is looked for in WELLETEC_COD_PATH, so these tests run one after another.
/// </summary>
public class LicenseManagerTests : IDisposable
{
    private const int Feature = 12;

    private readonly string _CodPath = Directory.CreateTempSubdirectory("welletec_licence_").FullName;

    public LicenseManagerTests()
    {
        Environment.SetEnvironmentVariable("WELLETEC_COD_PATH", _CodPath);
    }

    /// <summary>
    /// Guardant without a dongle: 1000 + DONGLE_NOT_FOUND from the stand-in library, or "library not found"
    /// where the stand-in could not be built.
    /// </summary>
    private static int ExpectedGuardantStatus =>
        File.Exists(Path.Combine(AppContext.BaseDirectory, "libgrdlic.so")) ? 1000 + (int)Status.DONGLE_NOT_FOUND : (int)Status.DLL_NOT_FOUND;

    [Fact]
    public void LicenceIsRefusedThroughLicenseManagerAsCallersLoadIt()
    {
        // As 070's UploadedLicenseManager: the assembly by path, the type by name, the methods by reflection.
        var assembly = Assembly.LoadFrom(typeof(global::Welletec.LicenseManager).Assembly.Location);
        var type = assembly.GetType("Welletec.LicenseManager");
        Assert.Equal("Welletec.LicenseManager", assembly.GetName().Name);
        var manager = Activator.CreateInstance(type);
        object Call(string name, object argument) => type.GetMethod(name).Invoke(manager, new[] { argument });

        Call("SetSection", "Complex");
        var error = Assert.Throws<TargetInvocationException>(() => Call("Login", Feature));
        var licenseError = Assert.IsType<LicenseException>(error.InnerException);
        Assert.Equal(ExpectedGuardantStatus, licenseError.GrdlicStatus);
        Assert.Equal(Feature, licenseError.FeatureNumber);

        var status = (int)Call("GetStatus", Feature);
        Assert.Equal(ExpectedGuardantStatus, status);
        var description = (string)Call("GetStatusDescription", status);
        Assert.Equal(status == 1033 ? "Dongle not found" : "Licence library not found", description);

        var info = Call("GetInfo", Feature);
        Assert.IsType(assembly.GetType("Welletec.Guardant.GuardantInfo"), info);
        Assert.Equal(description, info.GetType().GetProperty("ErrorMessage").GetValue(info));
        Assert.Null(info.GetType().GetProperty("Lm").GetValue(info));

        // Nothing was logged in, so there is nothing to log out of.
        Call("Logout", Feature);
    }

    [Fact]
    public void SectionOfLicenseIniSelectsHaspWhichRefusesToo()
    {
        File.WriteAllText(Path.Combine(_CodPath, "license.ini"), "[Common]\nsystem=guardant\n\n[Tech]\nSystem=Hasp\n");

        var single = new LicenseSingle("Tech", Feature);
        var error = Assert.Throws<LicenseException>(() => single.Login());
        Assert.Equal((int)Aladdin.HASP.HaspStatus.HaspNotFound, error.GrdlicStatus);
        Assert.StartsWith("Protection key not available", error.Message);
        Assert.Throws<LicenseException>(() => single.GetInfoJson());

        var com = new Welletec.ComInterop.LicenseManager();
        com.SetSection("Tech");
        Assert.Equal(7, com.Login(Feature));
        Assert.Equal("Protection key not available", com.GetStatusDescription(7));
        Assert.StartsWith("Message : ", com.GetInfo(Feature));

        // The "common" section is not a "complex" one: it is read as given, and names Guardant.
        var common = new Welletec.ComInterop.LicenseManager();
        common.SetSection("common");
        Assert.Equal(ExpectedGuardantStatus, common.Login(Feature));
    }

    [Fact]
    public void PlatformInvokerCallsExportsAndReportsWhatIsMissing()
    {
        // abs(-33) through the C library: an int argument, an enum result (33 = DONGLE_NOT_FOUND).
        var abs = new PlatformInvoker("abs", "libc.so.6", typeof(Status), new[] { typeof(int) }, CallingConvention.Winapi, CharSet.Auto);
        Assert.Equal(Status.DONGLE_NOT_FOUND, abs.Invoke(new object[] { -33 }));
        Assert.Equal(Status.MANAGE_ERROR, abs.Invoke(new object[] { 1, 2 }));

        var text = "licence"u8.ToArray().Append((byte)0).ToArray();
        var strlen = new PlatformInvoker("strlen", "libc.so.6", typeof(ulong), new[] { typeof(byte*) }, CallingConvention.Cdecl, CharSet.Ansi);
        var handle = GCHandle.Alloc(text, GCHandleType.Pinned);
        try
        {
            Assert.Equal(7UL, strlen.Invoke(new object[] { handle.AddrOfPinnedObject() }));
        }
        finally
        {
            handle.Free();
        }

        Assert.Equal(Status.FUNCTION_NOT_FOUND, new PlatformInvoker("NoSuchFunction", "libc.so.6", typeof(Status), Type.EmptyTypes, CallingConvention.Winapi, CharSet.None).Invoke(null));
        Assert.Equal(Status.DLL_NOT_FOUND, new PlatformInvoker("GrdFeatureLogin", "libnosuchlibrary.so", typeof(Status), Type.EmptyTypes, CallingConvention.Winapi, CharSet.Auto).Invoke(null));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WELLETEC_COD_PATH", null);
        Directory.Delete(_CodPath, true);
    }
}
