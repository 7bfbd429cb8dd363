// Stand-in for the HASP licence key API (Aladdin.HASP, the vendor's .NET wrapper over its native runtime),
// which can't be had here. It always refuses: no key is attached, so every call reports HaspNotFound
// (AlreadyLoggedOut for a logout). It never reports success.
namespace Aladdin.HASP
{
    /// <summary>
    /// Status codes of the HASP API (the values callers map to texts).
    /// </summary>
    public enum HaspStatus
    {
        StatusOk = 0,
        InvalidAddress = 1,
        InvalidFeature = 2,
        NotEnoughMemory = 3,
        TooManyOpenFeatures = 4,
        AccessDenied = 5,
        IncompatibleFeature = 6,
        HaspNotFound = 7,
        TooShort = 8,
        InvalidHandle = 9,
        InvalidFile = 10,
        DriverTooOld = 11,
        NoTime = 12,
        SystemError = 13,
        DriverNotFound = 14,
        InvalidFormat = 15,
        RequestNotSupported = 16,
        InvalidUpdateObject = 17,
        KeyIdNotFound = 18,
        EncryptionNotSupported = 23,
        FeatureNotFound = 31,
        AlreadyLoggedIn = 502,
        AlreadyLoggedOut = 503,
    }

    /// <summary>
    /// A licence feature, by number.
    /// </summary>
    public struct HaspFeature
    {
        public HaspFeature(int feature)
        {
            Feature = feature;
        }

        public int Feature { get; }
    }

    /// <summary>
    /// A session with a HASP key. Without a key no session ever opens.
    /// </summary>
    public class Hasp
    {
        public Hasp(HaspFeature feature)
        {
            Feature = feature;
        }

        public HaspFeature Feature { get; }

        public HaspStatus Login(string vendorCode) => HaspStatus.HaspNotFound;

        public HaspStatus Logout() => HaspStatus.AlreadyLoggedOut;

        public HaspStatus Encrypt(byte[] data) => HaspStatus.HaspNotFound;

        public HaspStatus Decrypt(byte[] data) => HaspStatus.HaspNotFound;

        public HaspStatus GetSessionInfo(string format, ref string info) => HaspStatus.HaspNotFound;
    }
}
