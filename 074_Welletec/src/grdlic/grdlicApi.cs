/*
 * Wraps a native licensing library in a static C# API, calling each exported function by name
 * through a lazily built PlatformInvoker that is cached in a static field. The library file name
 * is chosen once per process, by the static constructor or by SetPathToNativeLib, and each invoker
 * keeps the name that was current when it was first built. Feature holds a login handle and runs
 * the per-feature calls; LicenseActivator holds a server host and port for the activation and
 * update calls; the remaining static methods run host-wide queries. Managed arrays and strings are
 * pinned and passed as raw pointers, and native results come back as Status codes. Every buffer
 * that the library allocates is copied into managed memory and then released through GrdFree.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace grdlic
{
    public sealed class GrdlicApi
    {
        // ---------------------------------------------
        // Initialization
        // ---------------------------------------------
        private static string GrdDllName;

        /// <summary>
        /// Counts the bytes before the first zero byte, the way strlen does. The pointer must reach
        /// a zero byte, because the loop has no other stop; for example "ABC" followed by 0 gives
        /// 3.
        /// </summary>
        private static unsafe int GetCharArraySize(byte* arr)
        {

            int size = 0;
            // The pointer parameter is a local copy, so stepping it forward leaves the caller's
            // pointer unchanged.
            while (*arr != 0)
            {
                size ++;
                arr ++;
            }

            return size;
        }

        /// <summary>
        /// Turns a zero-terminated native byte string into a managed string by decoding it as
        /// UTF-8. GetInfo and the static JSON or info getters call it on buffers the library
        /// allocated, and they free those buffers afterwards.
        /// </summary>
        private static unsafe string GetStringFromByteArray(byte* arr)
        {

            int size = GetCharArraySize(arr);
            // A string whose first byte is zero becomes "" without calling Marshal.Copy or the
            // decoder.
            if (size == 0) return "";

            byte[] sarr = new byte[size];
            // Copies exactly the counted bytes, leaving out the terminating zero, so the decoded
            // string has no trailing NUL character.
            Marshal.Copy((IntPtr)arr, sarr, 0, sarr.Length);
            
            // UTF-8 decoding means a multi-byte character counts as several bytes in size; for
            // example "é" plus the terminator counts as 2 bytes but decodes to one char.
            return System.Text.Encoding.UTF8.GetString(sarr);
        }

        /// <summary>
        /// Packs the three codes of a VendorCodes object into the GrdVendorCodes value struct whose
        /// address is handed to the library. The caller must keep the result in a local variable so
        /// that taking its address needs no pinning.
        /// </summary>
        private static GrdVendorCodes getRawVendorCodes(VendorCodes vc)
        {
            return new GrdVendorCodes(vc.m_publicCode, vc.m_privateReadCode, vc.m_privateWriteCode);;
        }

        /// <summary>
        /// One cached invoker per exported function. Each stays null until the first call of its
        /// wrapper, which builds it with the current GrdDllName, and later calls reuse it. Changing
        /// the library path therefore only affects functions that have not been called yet.
        /// </summary>
        private static PlatformInvoker GrdGetApiVersionInvoker = null;
        private static PlatformInvoker GrdGetErrorMessageInvoker = null;
        private static PlatformInvoker GrdGetLicenseInfoInvoker = null;
        private static PlatformInvoker GrdLedBlinkInvoker = null;
        private static PlatformInvoker GrdSetDriverTypeInvoker = null;
        private static PlatformInvoker GrdFeatureLoginInvoker = null;
        private static PlatformInvoker GrdFeatureLogoutInvoker = null;
        private static PlatformInvoker GrdFeatureCheckInvoker = null;
        private static PlatformInvoker GrdFeatureGetInfoInvoker = null;
        private static PlatformInvoker GrdFeatureEncryptInvoker = null;
        private static PlatformInvoker GrdFeatureDecryptInvoker = null;
        private static PlatformInvoker GrdFeatureCryptAndCountInvoker = null;
        private static PlatformInvoker GrdFeatureSignInvoker = null;
        private static PlatformInvoker GrdVerifyDigestInvoker = null;
        private static PlatformInvoker GrdFeatureGetTimeLimitInvoker = null;
        private static PlatformInvoker GrdFeatureGetRealTimeInvoker = null;
        private static PlatformInvoker GrdFeatureGetMaxConcurrentResourceInvoker = null;
        private static PlatformInvoker GrdFeatureGetRunCounterInvoker = null;
        private static PlatformInvoker GrdMemoryGetSizeInvoker = null;
        private static PlatformInvoker GrdMemoryReadInvoker = null;
        private static PlatformInvoker GrdMemoryWriteInvoker = null;
        private static PlatformInvoker GrdFreeInvoker = null;
        private static PlatformInvoker GrdLicenseCheckSerialNumberFormatInvoker = null;
        private static PlatformInvoker GrdLicenseActivateInvoker = null;
        private static PlatformInvoker GrdLicenseUpdateInvoker = null;
        private static PlatformInvoker GrdLicenseCheckUpdateIsAvailableInvoker = null;
        private static PlatformInvoker GrdLicenseCheckIsNotBannedInvoker = null;
        private static PlatformInvoker GrdLicenseRemoveInvoker = null;
        private static PlatformInvoker GrdLicenseCreateActivationRequestInvoker = null;
        private static PlatformInvoker GrdLicenseCreateUpdateRequestInvoker = null;
        private static PlatformInvoker GrdLicenseSendActivationRequestInvoker = null;
        private static PlatformInvoker GrdLicenseSendUpdateRequestInvoker = null;
        private static PlatformInvoker GrdLicenseExtractForRehostInvoker = null;
        private static PlatformInvoker GrdLicenseRehostInvoker = null;
        private static PlatformInvoker GrdLicenseSendRehostRequestInvoker = null;
        private static PlatformInvoker GrdLicenseDetachInvoker = null;
        private static PlatformInvoker GrdLicenseReturnToPoolInvoker = null;
        private static PlatformInvoker GrdLicenseInstallInvoker = null;
        private static PlatformInvoker GrdGetHostFingerprintInvoker = null;
        private static PlatformInvoker GrdDongleSetLicenseInvoker = null;
        private static PlatformInvoker GrdGetSessionInfoInvoker = null;
        private static PlatformInvoker GrdGetHostInfoInvoker = null;
        private static PlatformInvoker GrdGetOfflineLicenseUpdateConfirmationInfoInvoker = null;


        /// <summary>
        /// The private constructor blocks instances; every outer member is static and is reached
        /// through the class name.
        /// </summary>
        private GrdlicApi() {}

        /// <summary>
        /// Runs before the first use of any static member, so GrdDllName holds a platform default
        /// even if SetPathToNativeLib is never called.
        /// </summary>
        static GrdlicApi()
        {
            // Setting the name to "" first makes SetApiPlatform's empty check pick the default
            // name.
            GrdDllName = "";
            SetApiPlatform();
        }

        /// <summary>
        /// Wraps one licensed feature, identified by number. Login stores a native handle in
        /// m_handle, and every other method passes that handle as its first native argument. Call
        /// Login first; until then the methods send the not-logged-in value 0xFFFFFFFF to the
        /// library.
        /// </summary>
        public class Feature
        {
            /// <summary>
            /// Feature number sent to the library by Login; the constructor sets it.
            /// </summary>
            public UInt32 m_number = 0;
            /// <summary>
            /// 0xFFFFFFFF marks "no session". Login fills in a real handle, and Logout and the
            /// finalizer use this value to decide whether a session is open.
            /// </summary>
            public UInt32 m_handle = 0xFFFFFFFF;

            public Feature(UInt32 number)
            {
                // Calls SetApiPlatform again so that, if the library name was later set to "",
                // invokers built from now on still get the default name.
                GrdlicApi.SetApiPlatform();
                m_number = number;
            }

            /// <summary>
            /// If the object is collected while a session is still open, Logout runs on the
            /// finalizer thread, so a missed explicit Logout does not keep the handle open. An
            /// object that was never logged in makes no native call here.
            /// </summary>
            ~Feature()
            {
                if (m_handle != 0xFFFFFFFF)
                    Logout();
            }

            /// <summary>
            /// Opens a session for m_number. The native function writes the new handle directly
            /// into m_handle through a pinned pointer, so the wrapper makes no copy after the call.
            /// A null visibility is sent as a null pointer.
            /// </summary>
            unsafe public Status Login(VendorCodes codes, String visibility)
            {
                // Every wrapper begins with this pattern: build the invoker on first use with the
                // export name, return type, argument types and Winapi calling convention, then
                // reuse it on later calls.
                if (GrdFeatureLoginInvoker == null)
                    GrdFeatureLoginInvoker = new PlatformInvoker("GrdFeatureLogin", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr), typeof(IntPtr), typeof(UInt32*) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                // Null codes are rejected here before any native call, unlike GrdGetLicenseInfo,
                // which sends a null pointer for them.
                if (codes == null)
                    return Status.INVALID_PARAMETER;
                
                // rawCodes is a stack local, so its address stays put for the whole call without a
                // fixed statement.
                GrdVendorCodes rawCodes = GrdlicApi.getRawVendorCodes(codes);
                IntPtr vendorCodes = new IntPtr(&rawCodes);
                
                // Starting from an empty array means a null visibility pins to a null pointer,
                // because fixed on an empty array yields null in C#.
                byte[] bVisibility = new byte[0];
                if (visibility != null)
                    bVisibility = System.Text.Encoding.UTF8.GetBytes(visibility);
                
                // m_handle is a field of a heap object that the garbage collector may move, so it
                // must be pinned while the native code holds its address.
                fixed (byte* pVisibility = bVisibility)
                fixed (uint* m_handlePtr = &m_handle)
                {
                    Status status = (Status)GrdFeatureLoginInvoker.Invoke(new object[]{
                        m_number,
                        vendorCodes,
                        new IntPtr(pVisibility),
                        new IntPtr(m_handlePtr)
                    });
                    // On failure the native status is returned unchanged; whatever the library
                    // left in m_handle stays there.
                    if (status != Status.OK)
                        return status;
                }

                return Status.OK;
            }

            /// <summary>
            /// Closes the session. m_handle is reset even when the library reports an error, so
            /// after this call the object counts as logged out and the finalizer will not call
            /// Logout again.
            /// </summary>
            public Status Logout()
            {
                if (GrdFeatureLogoutInvoker == null)
                    GrdFeatureLogoutInvoker = new PlatformInvoker("GrdFeatureLogout", GrdDllName, typeof(Status), new Type[] { typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                Status status = (Status)GrdFeatureLogoutInvoker.Invoke(new object[]{
                        m_handle});

                // The reset happens after the call because the current handle must be sent first.
                m_handle = 0xFFFFFFFF;

                return status;
            }

            /// <summary>
            /// Runs the library's check on the open session, optionally with a public key given as
            /// length and pointer.
            /// </summary>
            unsafe public Status Check(Byte[] publicKey)
            {
                if (GrdFeatureCheckInvoker == null)
                    GrdFeatureCheckInvoker = new PlatformInvoker("GrdFeatureCheck", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(Int32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                // A null key becomes an empty array, so the library gets length 0 and a null
                // pointer instead of the wrapper throwing.
                if (publicKey == null)
                    publicKey = new Byte[0];
                fixed (byte* pPublicKey = publicKey)
                return (Status)GrdFeatureCheckInvoker.Invoke(new object[]{
                    m_handle,
                    publicKey.Length,
                    new IntPtr(pPublicKey)
                });
            }

            /// <summary>
            /// Gets the session's license information as text. The library returns a pointer to its
            /// own zero-terminated buffer, which is decoded to a string and then freed.
            /// </summary>
            unsafe public Status GetInfo(out String licenseInfo)
            {
                if (GrdFeatureGetInfoInvoker == null)
                    GrdFeatureGetInfoInvoker = new PlatformInvoker("GrdFeatureGetInfo", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(byte**) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                licenseInfo = null;
                // Left unassigned on purpose; the native call fills it through the address passed
                // below.
                byte* pLicenseInfo;

                Status status = (Status)GrdFeatureGetInfoInvoker.Invoke(new object[]{
                    m_handle,
                    new IntPtr(&pLicenseInfo)
                });
                // On failure licenseInfo stays null and nothing is freed, because no buffer
                // pointer was received.
                if (status != Status.OK)
                    return status;

                // Decoding has to come before GrdFree, because the string is read from the native
                // buffer that GrdFree releases.
                licenseInfo = GrdlicApi.GetStringFromByteArray(pLicenseInfo);
                
                GrdlicApi.GrdFree(new IntPtr(pLicenseInfo));
                
                return Status.OK;
            }

            /// <summary>
            /// Sends the data buffer to the library to encrypt under the open session. No separate
            /// output buffer is passed, so any result comes back through data itself. An optional
            /// context's iv and inf bytes travel in a native struct and are copied back afterwards.
            /// </summary>
            unsafe public Status Encrypt(Byte[] data, FeatureEncryptMode mode, GrdAesContext context)
            {
                if (GrdFeatureEncryptInvoker == null)
                    GrdFeatureEncryptInvoker = new PlatformInvoker("GrdFeatureEncrypt", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(Int32), typeof(IntPtr), typeof(Int32), typeof(IntPtr), typeof(Int32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (data == null)
                    data = new Byte[0];

                // With no context, a zero pointer is sent, while the size argument below is still
                // the struct's size.
                IntPtr ptrAesContext = IntPtr.Zero;
                GrdAesContextInternal aesContext = new GrdAesContextInternal();
                    
                if (context != null)
                {
                    aesContext = new GrdAesContextInternal();
                    // Copies context.iv.Length and context.inf.Length bytes into the struct's
                    // fixed buffers. Marshal.Copy does no bounds check, so these arrays must be no
                    // longer than the struct's buffers.
                    Marshal.Copy(context.iv, 0, (IntPtr)aesContext.iv, context.iv.Length);
                    Marshal.Copy(context.inf, 0, (IntPtr)aesContext.inf, context.inf.Length);

                    // aesContext is a stack local, so its address can be passed without pinning.
                    ptrAesContext = new IntPtr(&aesContext);
                }

                Status ret;
                // data is pinned only for the native call. The last argument is
                // Marshal.SizeOf(aesContext), the struct's marshalled size, which does not depend
                // on whether a context was given.
                fixed (byte* pData = data)
                    ret = (Status)GrdFeatureEncryptInvoker.Invoke(new object[]{
                        m_handle,
                        data.Length,
                        new IntPtr(pData),
                        mode,
                        ptrAesContext,
                        Marshal.SizeOf(aesContext)
                    });

                // Only on success is the struct copied back into the caller's arrays, so a context
                // reused across calls carries the library's updated bytes forward. A failed call
                // leaves the caller's context as it was.
                if (ret == Status.OK && context != null)
                {
                    Marshal.Copy((IntPtr)aesContext.iv, context.iv, 0, context.iv.Length);
                    Marshal.Copy((IntPtr)aesContext.inf, context.inf, 0, context.inf.Length);
                }

                return ret;
            }

            /// <summary>
            /// Mirror of Encrypt for the decrypt export: same argument layout, same in-place data
            /// buffer, and the same copy-in and copy-back of the optional context.
            /// </summary>
            unsafe public Status Decrypt(Byte[] data, FeatureEncryptMode mode, GrdAesContext context)
            {
                if (GrdFeatureDecryptInvoker == null)
                    GrdFeatureDecryptInvoker = new PlatformInvoker("GrdFeatureDecrypt", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(Int32), typeof(IntPtr), typeof(Int32), typeof(IntPtr), typeof(Int32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (data == null)
                    data = new Byte[0];

                IntPtr ptrAesContext = IntPtr.Zero;
                GrdAesContextInternal aesContext = new GrdAesContextInternal();
                
                if (context != null)
                {
                    aesContext = new GrdAesContextInternal();
                    Marshal.Copy(context.iv, 0, (IntPtr)aesContext.iv, context.iv.Length);
                    Marshal.Copy(context.inf, 0, (IntPtr)aesContext.inf, context.inf.Length);

                    ptrAesContext = new IntPtr(&aesContext);
                }

                Status ret;
                fixed (byte* pData = data)
                    ret = (Status)GrdFeatureDecryptInvoker.Invoke(new object[]{
                        m_handle,
                        data.Length,
                        new IntPtr(pData),
                        mode,
                        ptrAesContext,
                        Marshal.SizeOf(aesContext)
                    });

                // As in Encrypt, the context arrays are updated only when the call succeeds.
                if (ret == Status.OK && context != null)
                {
                    Marshal.Copy((IntPtr)aesContext.iv, context.iv, 0, context.iv.Length);
                    Marshal.Copy((IntPtr)aesContext.inf, context.inf, 0, context.inf.Length);
                }

                return ret;
            }

            /// <summary>
            /// Combined crypt call that takes three extra values at the end: a direction flag, n
            /// and flags. The data and context handling is the same as in Encrypt.
            /// </summary>
            unsafe public Status CryptAndCount(Byte[] data, FeatureEncryptMode mode, GrdAesContext context, bool doDecryption, UInt32 n, UInt32 flags)
            {
                if (GrdFeatureCryptAndCountInvoker == null)
                    GrdFeatureCryptAndCountInvoker = new PlatformInvoker("GrdFeatureCryptAndCount", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(Int32), typeof(IntPtr), typeof(Int32), typeof(IntPtr), typeof(Int32), typeof(UInt32), typeof(UInt32), typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (data == null)
                    data = new Byte[0];

                IntPtr ptrAesContext = IntPtr.Zero;
                GrdAesContextInternal aesContext = new GrdAesContextInternal();
                
                if (context != null)
                {
                    aesContext = new GrdAesContextInternal();
                    Marshal.Copy(context.iv, 0, (IntPtr)aesContext.iv, context.iv.Length);
                    Marshal.Copy(context.inf, 0, (IntPtr)aesContext.inf, context.inf.Length);

                    ptrAesContext = new IntPtr(&aesContext);
                }

                // The native side takes a UInt32, so the bool is turned into 0 for encrypt or 1
                // for decrypt.
                UInt32 doDecryptionFlag = 0;
                if (doDecryption == true)
                    doDecryptionFlag = 1;

                Status ret;
                // n and flags are forwarded unchanged after the direction flag, in the order the
                // invoker's type list declares.
                fixed (byte* pData = data)
                    ret = (Status)GrdFeatureCryptAndCountInvoker.Invoke(new object[]{
                        m_handle,
                        data.Length,
                        new IntPtr(pData),
                        mode,
                        ptrAesContext,
                        Marshal.SizeOf(aesContext),
                        doDecryptionFlag,
                        n,
                        flags
                    });

                if (ret == Status.OK && context != null)
                {
                    Marshal.Copy((IntPtr)aesContext.iv, context.iv, 0, context.iv.Length);
                    Marshal.Copy((IntPtr)aesContext.inf, context.inf, 0, context.inf.Length);
                }

                return ret;
            }

            /// <summary>
            /// Signs data under the open session into a fixed 40-byte buffer. signResult is
            /// allocated before the call, so the caller always gets a 40-byte array, even when the
            /// returned status is an error.
            /// </summary>
            unsafe public Status Sign(Byte[] data, out Byte[] signResult)
            {
                if (GrdFeatureSignInvoker == null)
                    GrdFeatureSignInvoker = new PlatformInvoker("GrdFeatureSign", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(Int32), typeof(IntPtr), typeof(Int32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (data == null)
                    data = new Byte[0];

                // The native call is told the buffer's length (40) and writes at most that much.
                signResult = new Byte[40];

                // Both arrays are pinned for the length of the single native call.
                fixed (byte* pData = data)
                fixed (byte* pSignResult = signResult)
                return (Status)GrdFeatureSignInvoker.Invoke(new object[]{
                    m_handle,
                    data.Length,
                    new IntPtr(pData),
                    signResult.Length,
                    new IntPtr(pSignResult)
                });
            }

            /// <summary>
            /// Reads the session's remaining time into an Int64 through a pointer. An out parameter
            /// may refer to movable storage, so it is pinned with fixed before its address is
            /// taken.
            /// </summary>
            unsafe public Status GetTimeLimit(out Int64 remainingTime)
            {
                if (GrdFeatureGetTimeLimitInvoker == null)
                    GrdFeatureGetTimeLimitInvoker = new PlatformInvoker("GrdFeatureGetTimeLimit", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                // Assigning 0 first makes the out value definitely assigned before its address is
                // taken, and leaves 0 if the library writes nothing.
                remainingTime = 0;

                // The library writes 8 bytes at this address, which matches the Int64 type.
                fixed (Int64* pRemainingTime = &remainingTime)
                return (Status)GrdFeatureGetTimeLimitInvoker.Invoke(new object[]{
                    m_handle,
                    new IntPtr(pRemainingTime)
                });
            }

            /// <summary>
            /// Same pattern as GetTimeLimit, returning an Int64 real-time value for the session.
            /// </summary>
            unsafe public Status GetRealTime(out Int64 realTime)
            {
                // The export bound here is named GrdGetRealTime; it still takes the feature handle
                // as its first argument.
                if (GrdFeatureGetRealTimeInvoker == null)
                    GrdFeatureGetRealTimeInvoker = new PlatformInvoker("GrdGetRealTime", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                realTime = 0;
                
                fixed (Int64* prealTime = &realTime)
                return (Status)GrdFeatureGetRealTimeInvoker.Invoke(new object[]{
                    m_handle,
                    new IntPtr(prealTime)
                });
            }

            /// <summary>
            /// Reads a 32-bit value for the session through a pinned out parameter. It is 0 unless
            /// the library writes one.
            /// </summary>
            unsafe public Status GetMaxConcurrentResource(out UInt32 value)
            {
                if (GrdFeatureGetMaxConcurrentResourceInvoker == null)
                    GrdFeatureGetMaxConcurrentResourceInvoker = new PlatformInvoker("GrdFeatureGetMaxConcurrentResource", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                value = 0;
                fixed (UInt32* pValue = &value)
                return (Status)GrdFeatureGetMaxConcurrentResourceInvoker.Invoke(new object[]{
                    m_handle,
                    new IntPtr(pValue)
                });
            }

            /// <summary>
            /// Same single-UInt32 output pattern as GetMaxConcurrentResource, for the run counter
            /// export.
            /// </summary>
            unsafe public Status GetRunCounter(out UInt32 value)
            {
                if (GrdFeatureGetRunCounterInvoker == null)
                    GrdFeatureGetRunCounterInvoker = new PlatformInvoker("GrdFeatureGetRunCounter", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                value = 0;
                fixed (UInt32* pValue = &value)
                return (Status)GrdFeatureGetRunCounterInvoker.Invoke(new object[]{
                    m_handle,
                    new IntPtr(pValue)
                });
            }

            /// <summary>
            /// Gets the size of the memory area named by memoryId as an Int64. It stays 0 if the
            /// library does not write it.
            /// </summary>
            unsafe public Status MemoryGetSize(UInt32 memoryId, out Int64 size)
            {
                if (GrdMemoryGetSizeInvoker == null)
                    GrdMemoryGetSizeInvoker = new PlatformInvoker("GrdMemoryGetSize", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(UInt32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                size = 0;
                fixed (Int64* pSize = &size)
                return (Status)GrdMemoryGetSizeInvoker.Invoke(new object[]{
                    m_handle,
                    memoryId,
                    new IntPtr(pSize)
                });
            }

            /// <summary>
            /// Reads data.Length bytes from memory area memoryId, starting at offset, into the
            /// caller's array, which the library fills in place. The array's length sets how much
            /// is read; a null array becomes a zero-length read.
            /// </summary>
            unsafe public Status MemoryRead(UInt32 memoryId, UInt32 password, UInt32 offset, Byte[] data)
            {
                if (GrdMemoryReadInvoker == null)
                    GrdMemoryReadInvoker = new PlatformInvoker("GrdMemoryRead", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(UInt32), typeof(UInt32), typeof(Int32), typeof(UInt32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (data == null)
                    data = new Byte[0];

                // The native order is handle, id, password, length, offset, buffer, which differs
                // from this method's parameter order, so the object array must follow the
                // invoker's type list.
                fixed (byte* pData = data)
                return (Status)GrdMemoryReadInvoker.Invoke(new object[]{
                    m_handle,
                    memoryId,
                    password,
                    data.Length,
                    offset,
                    new IntPtr(pData)
                });
            }

            /// <summary>
            /// Writes data into memory area memoryId at offset, using the given write mode. A null
            /// array is sent as length 0 with a null pointer.
            /// </summary>
            unsafe public Status MemoryWrite(UInt32 memoryId, UInt32 password, GrdMemoryWriteMode mode, UInt32 offset, Byte[] data)
            {
                if (GrdMemoryWriteInvoker == null)
                    GrdMemoryWriteInvoker = new PlatformInvoker("GrdMemoryWrite", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(UInt32), typeof(UInt32), typeof(Int32), typeof(Int32), typeof(UInt32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (data == null)
                    data = new Byte[0];

                // Native argument order: handle, id, password, mode, length, offset, buffer. Mode
                // goes before the length, unlike in the method signature.
                fixed (byte* pData = data)
                return (Status)GrdMemoryWriteInvoker.Invoke(new object[]{
                    m_handle,
                    memoryId,
                    password,
                    mode,
                    data.Length,
                    offset,
                    new IntPtr(pData)
                });
            }
        }

        /// <summary>
        /// Sends one dongle id to the blink export; no session or vendor codes are involved.
        /// </summary>
        public static Status GrdLedBlink(UInt32 dongleId)
        {
            if (GrdLedBlinkInvoker == null)
                GrdLedBlinkInvoker = new PlatformInvoker("GrdLedBlink", GrdDllName, typeof(Status), new Type[] { typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

            return (Status)GrdLedBlinkInvoker.Invoke(new object[]{
                dongleId
            });
        }

        /// <summary>
        /// Holds the server host and port used by the online license calls. The UTF-8 host bytes
        /// are built once in the constructor and pinned on every call that contacts the server.
        /// Local-only calls such as Remove, CreateActivationRequest and LicenseExtractForRehost
        /// ignore both.
        /// </summary>
        public class LicenseActivator
        {
            private String m_host;
            private Byte[] m_hostBuf;
            private uint m_port;

            /// <summary>
            /// Stores the host as a string and as UTF-8 bytes; later calls only use the bytes.
            /// </summary>
            public LicenseActivator(String host, int port)
            {
                m_host = host;
                // A null host throws ArgumentNullException from Encoding.GetBytes here, so the
                // object can only be built with a host string.
                m_hostBuf = System.Text.Encoding.UTF8.GetBytes(m_host);

                // The int is cast to uint without a range check, so a negative port wraps around;
                // for example -1 becomes 4294967295.
                m_port = (uint)port;
            }

            /// <summary>
            /// Builds the fixed-layout CustomerInfoRaw struct from a CustomerInfo. Each field is
            /// UTF-8 encoded and cut to a byte limit: 63 for the names, 127 for the email and
            /// company, 31 for the phone. A null customerInfo gives a zero-filled struct.
            /// </summary>
            private unsafe CustomerInfoRaw GetRawCustomerInfo(CustomerInfo customerInfo)
            {
                // A new struct starts zero-filled, so every byte after a copied field stays zero.
                CustomerInfoRaw rawCustomerInfo = new CustomerInfoRaw();
                if (customerInfo != null)
                {
                    Byte[] str = System.Text.Encoding.UTF8.GetBytes(customerInfo.m_firstName);
                    // The cut is by bytes, not characters; a 70-byte first name keeps its first 63
                    // bytes. A null field throws from Encoding.GetBytes.
                    int strLength = Math.Min(63, str.Length); 
                    Marshal.Copy(str, 0, (IntPtr)rawCustomerInfo.firstName, strLength);

                    str = System.Text.Encoding.UTF8.GetBytes(customerInfo.m_lastName);
                    strLength = Math.Min(63, str.Length); 
                    Marshal.Copy(str, 0, (IntPtr)rawCustomerInfo.lastName, strLength);

                    str = System.Text.Encoding.UTF8.GetBytes(customerInfo.m_email);
                    strLength = Math.Min(127, str.Length); 
                    Marshal.Copy(str, 0, (IntPtr)rawCustomerInfo.email, strLength);

                    str = System.Text.Encoding.UTF8.GetBytes(customerInfo.m_companyName);
                    strLength = Math.Min(127, str.Length); 
                    Marshal.Copy(str, 0, (IntPtr)rawCustomerInfo.companyName, strLength);

                    str = System.Text.Encoding.UTF8.GetBytes(customerInfo.m_phone);
                    strLength = Math.Min(31, str.Length); 
                    Marshal.Copy(str, 0, (IntPtr)rawCustomerInfo.phone, strLength);
                }

                return rawCustomerInfo;
            }

            /// <summary>
            /// Asks the library whether a serial number is well formed. This is a local call that
            /// uses neither the host nor the port.
            /// </summary>
            unsafe public Status CheckSerialNumberFormat(String serialNumber)
            {
                if (GrdLicenseCheckSerialNumberFormatInvoker == null)
                    GrdLicenseCheckSerialNumberFormatInvoker = new PlatformInvoker("GrdLicenseCheckSerialNumberFormat", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (serialNumber == null)
                    return Status.INVALID_PARAMETER;
                
                // The pinned UTF-8 bytes are sent as a pointer only, with no length argument.
                byte[] bSerialNumber = System.Text.Encoding.UTF8.GetBytes(serialNumber);
                fixed (byte* pSerialNumber = bSerialNumber)
                return (Status)GrdLicenseCheckSerialNumberFormatInvoker.Invoke(new object[]{
                    new IntPtr(pSerialNumber)                
                });
            }

            /// <summary>
            /// Activates a serial number on the server at the stored host and port, sending the
            /// customer data as a raw struct. On success the library writes the new license id into
            /// outLicenseId.
            /// </summary>
            unsafe public Status Activate(String serialNumber, CustomerInfo customerInfo, out UInt32 outLicenseId)
            {
                if (GrdLicenseActivateInvoker == null)
                    GrdLicenseActivateInvoker = new PlatformInvoker("GrdLicenseActivate", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(IntPtr), typeof(UInt32), typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                // outLicenseId is set before the null check, so even the INVALID_PARAMETER path
                // returns a defined 0.
                outLicenseId = 0;
                if (serialNumber == null)
                    return Status.INVALID_PARAMETER;

                // The struct is a stack local, so its address below needs no fixed statement.
                CustomerInfoRaw rawCustomerInfo = GetRawCustomerInfo(customerInfo);

                byte[] bSerialNumber = System.Text.Encoding.UTF8.GetBytes(serialNumber);
                // The host bytes, the serial bytes and the out id are all pinned for the one
                // native call.
                fixed (byte* pHost = m_hostBuf)
                fixed (byte* pSerialNumber = bSerialNumber)
                fixed (uint* pLicenseId = &outLicenseId)
                return (Status)GrdLicenseActivateInvoker.Invoke(new object[]{
                    new IntPtr(pSerialNumber),
                    new IntPtr(pHost),
                    m_port,
                    new IntPtr(&rawCustomerInfo),
                    new IntPtr(pLicenseId)                
                });
            }

            /// <summary>
            /// Asks the server to update the given license id. Like the next two methods, it sends
            /// id, host pointer and port in that order.
            /// </summary>
            unsafe public Status Update(UInt32 licenseId)
            {
                if (GrdLicenseUpdateInvoker == null)
                    GrdLicenseUpdateInvoker = new PlatformInvoker("GrdLicenseUpdate", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr), typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                fixed (byte* pHost = m_hostBuf)
                return (Status)GrdLicenseUpdateInvoker.Invoke(new object[]{
                    licenseId,
                    new IntPtr(pHost),
                    m_port
                });
            }

            /// <summary>
            /// Same id, host and port call for the check-update-available export; the answer comes
            /// only as the Status value.
            /// </summary>
            unsafe public Status CheckUpdateIsAvailable(UInt32 licenseId)
            {
                if (GrdLicenseCheckUpdateIsAvailableInvoker == null)
                    GrdLicenseCheckUpdateIsAvailableInvoker = new PlatformInvoker("GrdLicenseCheckUpdateIsAvailable", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr), typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                fixed (byte* pHost = m_hostBuf)
                return (Status)GrdLicenseCheckUpdateIsAvailableInvoker.Invoke(new object[]{
                    licenseId,
                    new IntPtr(pHost),
                    m_port
                });
            }

            /// <summary>
            /// Same id, host and port call for the not-banned check; the result is carried only by
            /// the returned Status.
            /// </summary>
            unsafe public Status CheckIsNotBanned(UInt32 licenseId)
            {
                if (GrdLicenseCheckIsNotBannedInvoker == null)
                    GrdLicenseCheckIsNotBannedInvoker = new PlatformInvoker("GrdLicenseCheckIsNotBanned", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr), typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                fixed (byte* pHost = m_hostBuf)
                return (Status)GrdLicenseCheckIsNotBannedInvoker.Invoke(new object[]{
                    licenseId,
                    new IntPtr(pHost),
                    m_port
                });
            }

            /// <summary>
            /// Removes a license by id through a local call, with no host or port.
            /// </summary>
            public Status Remove(UInt32 licenseId)
            {
                if (GrdLicenseRemoveInvoker == null)
                    GrdLicenseRemoveInvoker = new PlatformInvoker("GrdLicenseRemove", GrdDllName, typeof(Status), new Type[] { typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                return (Status)GrdLicenseRemoveInvoker.Invoke(new object[]{
                    licenseId
                });
            }

            /// <summary>
            /// Builds an activation request in a buffer that the library allocates. The returned
            /// pointer and length are copied into a new managed array, and the native buffer is
            /// then freed, so the caller owns only the managed copy.
            /// </summary>
            unsafe public Status CreateActivationRequest(out Byte[] outRequest)
            {
                if (GrdLicenseCreateActivationRequestInvoker == null)
                    GrdLicenseCreateActivationRequestInvoker = new PlatformInvoker("GrdLicenseCreateActivationRequest", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                outRequest = null;
                Status ret = Status.OK;
                byte* request;
                UInt32 reqLen = 0;
                // Both out values are stack locals, so their addresses are passed without pinning.
                ret = (Status)GrdLicenseCreateActivationRequestInvoker.Invoke(new object[]{
                    new IntPtr(&request),
                    new IntPtr(&reqLen)
                });
                if (ret != Status.OK)
                    return ret;
                
                // The length is cast to int, so a returned length of 0 gives an empty array and no
                // bytes are copied.
                outRequest = new Byte[(int)reqLen];
                Marshal.Copy((IntPtr)request, outRequest, 0, outRequest.Length);
                // Freed after the copy, because the managed array must be filled from this buffer
                // first.
                GrdlicApi.GrdFree(new IntPtr(request));
                
                return Status.OK;
            }

            /// <summary>
            /// Same allocate, copy and free pattern as CreateActivationRequest, for an update
            /// request on a given license id.
            /// </summary>
            unsafe public Status CreateUpdateRequest(UInt32 licenseId, out Byte[] outRequest)
            {
                if (GrdLicenseCreateUpdateRequestInvoker == null)
                    GrdLicenseCreateUpdateRequestInvoker = new PlatformInvoker("GrdLicenseCreateUpdateRequest", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                outRequest = null;

                byte* request;
                UInt32 reqLen = 0;
                Status ret = (Status)GrdLicenseCreateUpdateRequestInvoker.Invoke(new object[]{
                    licenseId,
                    new IntPtr(&request),
                    new IntPtr(&reqLen)
                });
                if (ret != Status.OK)
                    return ret;
                
                outRequest = new Byte[(int)reqLen];
                Marshal.Copy((IntPtr)request, outRequest, 0, outRequest.Length);
                GrdlicApi.GrdFree(new IntPtr(request));
                
                return Status.OK;
            }

            /// <summary>
            /// Sends an update request to the stored host and port and returns the server's
            /// response. The response buffer is allocated by the library, copied into outResponse
            /// and then freed.
            /// </summary>
            unsafe public Status SendUpdateRequest(Byte[] updateRequest, out Byte[] outResponse)
            {
                if (GrdLicenseSendUpdateRequestInvoker == null)
                    GrdLicenseSendUpdateRequestInvoker = new PlatformInvoker("GrdLicenseSendUpdateRequest", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(Int32), typeof(IntPtr), typeof(UInt32), typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                outResponse = null;

                if (updateRequest == null)
                    updateRequest = new Byte[0];

                Status ret = Status.OK;
                byte* response;
                UInt32 resLen = 0;
                // The request and host bytes are pinned only for the native call; response and
                // resLen are stack locals the library fills.
                fixed (byte* pUpdateRequest = updateRequest)
                fixed (byte* pHost = m_hostBuf)
                ret = (Status)GrdLicenseSendUpdateRequestInvoker.Invoke(new object[]{
                    new IntPtr(pUpdateRequest),
                    updateRequest.Length,
                    new IntPtr(pHost),
                    m_port,
                    new IntPtr(&response),
                    new IntPtr(&resLen)
                });
                
                if (ret != Status.OK)
                    return ret;
                
                // Same copy-then-free order as the request builders; on failure outResponse stays
                // null.
                outResponse = new Byte[(int)resLen];
                Marshal.Copy((IntPtr)response, outResponse, 0, outResponse.Length);
                GrdlicApi.GrdFree(new IntPtr(response));
                
                return Status.OK;
            }

            /// <summary>
            /// Extracts a license by id into a library-allocated donor blob, which is copied into
            /// outDonorLicense and then freed. The copy step mirrors CreateActivationRequest.
            /// </summary>
            unsafe public Status LicenseExtractForRehost(UInt32 licenseId, out Byte[] outDonorLicense)
            {
                if (GrdLicenseExtractForRehostInvoker == null)
                    GrdLicenseExtractForRehostInvoker = new PlatformInvoker("GrdLicenseExtractForRehost", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                outDonorLicense = null;

                Status ret = Status.OK;
                byte* donorLicense;
                UInt32 donorLicLen = 0;
                ret = (Status)GrdLicenseExtractForRehostInvoker.Invoke(new object[]{
                    licenseId,
                    new IntPtr(&donorLicense),
                    new IntPtr(&donorLicLen)
                });
                
                if (ret != Status.OK)
                    return ret;
                
                outDonorLicense = new Byte[(int)donorLicLen];
                Marshal.Copy((IntPtr)donorLicense, outDonorLicense, 0, outDonorLicense.Length);
                
                GrdlicApi.GrdFree(new IntPtr(donorLicense));
                
                return Status.OK;
            }

            /// <summary>
            /// Sends donor license bytes to the stored host and port. The native order is host,
            /// port, buffer, length, unlike the other methods, where the data comes first.
            /// </summary>
            unsafe public Status LicenseRehost(Byte[] donorLicense)
            {
                if (GrdLicenseRehostInvoker == null)
                    GrdLicenseRehostInvoker = new PlatformInvoker("GrdLicenseRehost", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(UInt32), typeof(IntPtr), typeof(Int32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (donorLicense == null)
                    donorLicense = new Byte[0];

                Status ret;
                // A null donor array was replaced by an empty one above, so it pins to a null
                // pointer with length 0.
                fixed (byte* pDonorLicense = donorLicense)
                fixed (byte* pHost = m_hostBuf)
                ret = (Status)GrdLicenseRehostInvoker.Invoke(new object[]{
                    new IntPtr(pHost),
                    m_port,
                    new IntPtr(pDonorLicense),
                    donorLicense.Length
                });
                
                return ret;
            }

            /// <summary>
            /// Assigns a serial number to a hardware dongle through the server at the stored host
            /// and port. The id comes first, then the serial, the driver type, the host and the
            /// port.
            /// </summary>
            unsafe public Status DongleSetLicense(UInt32 hardwareDongleId, String serialNumber, UInt32 driverType)
            {
                if (GrdDongleSetLicenseInvoker == null)
                    GrdDongleSetLicenseInvoker = new PlatformInvoker("GrdDongleSetLicense", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr), typeof(UInt32), typeof(IntPtr), typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

                if (serialNumber == null)
                    return Status.INVALID_PARAMETER;
                byte[] bSerialNumber = System.Text.Encoding.UTF8.GetBytes(serialNumber);

                fixed (byte* pSerialNumber = bSerialNumber)
                fixed (byte* pHost = m_hostBuf)
                return (Status)GrdDongleSetLicenseInvoker.Invoke(new object[]{
                    hardwareDongleId,
                    new IntPtr(pSerialNumber),
                    driverType,
                    new IntPtr(pHost),
                    m_port
                });
            }


        }
        
        // ---------------------------------------------
        // Bindings
        // ---------------------------------------------
        private static string GetDefaultNativeLibName()
        {
            // Picks the default file name from the operating system: the .so name on Linux and the
            // .dll name on every other platform, macOS included.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return "libgrdlic.so";
            }
            else
            {
                return "grdlic.dll";
            }
        }

        /// <summary>
        /// Sets the library location to a directory plus the default file name. If the directory
        /// does not end in '/' or '\\', a '/' is added; for example "C:\\libs" becomes
        /// "C:\\libs/grdlic.dll". An empty path leaves just the file name.
        /// </summary>
        public static void SetPathToNativeLib(String path)
        {
            // The length check matters because reading path[path.Length - 1] would throw on an
            // empty string. A null path throws at this line.
            if (path.Length > 0)
            {
                char lastSymbol = path[path.Length - 1];
                if (lastSymbol != '\\' && lastSymbol != '/')
                {
                    path += "/";
                }
            }
            // Invokers already built keep their old name, so this should run before the first
            // wrapped call.
            GrdlicApi.GrdDllName = path + GetDefaultNativeLibName();
        }

        /// <summary>
        /// Like the single-argument overload, but the caller gives both file names and the
        /// process's pointer size picks one.
        /// </summary>
        public static void SetPathToNativeLib(String pathToNativeLib, String libname_x86, String libname_x64)
        {
            if (pathToNativeLib.Length > 0)
            {
                char lastSymbol = pathToNativeLib[pathToNativeLib.Length - 1];
                if (lastSymbol != '\\' && lastSymbol != '/')
                {
                    pathToNativeLib += "/";
                }
            }

            // IntPtr.Size is 8 in a 64-bit process, so the x64 name is used there; otherwise the
            // x86 name is used.
            if (IntPtr.Size == 8)
                GrdlicApi.GrdDllName = pathToNativeLib + libname_x64;
            else
                GrdlicApi.GrdDllName = pathToNativeLib + libname_x86;
        }

        /// <summary>
        /// Fills in the default library name only while GrdDllName is empty; a name set by
        /// SetPathToNativeLib is kept.
        /// </summary>
        private static void SetApiPlatform()
        {
            // String equality here is by value, so any empty string, however it was made, triggers
            // the default.
            if (GrdDllName == "")
            {
                GrdDllName = GetDefaultNativeLibName();
            }
        }

        /// <summary>
        /// Returns the library's API version. major and minor are written through pinned pointers,
        /// and the invoker's own UInt32 result goes to retval. This is the only wrapper whose
        /// invoker has a UInt32 return type instead of Status.
        /// </summary>
        unsafe public static Status GrdGetApiVersion(out UInt32 retval, out UInt32 major, out UInt32 minor)
        {
            // The return type here is UInt32, so the boxed result has to be type-checked below
            // instead of cast straight to Status.
            if (GrdGetApiVersionInvoker == null)
                GrdGetApiVersionInvoker = new PlatformInvoker("GrdGetApiVersion", GrdDllName, typeof(UInt32), new Type[] { typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);
            retval = 0;
            major = 0;
            minor = 0;
            // Holds the boxed return value, which is only unboxed once its runtime type has been
            // checked.
            System.Object retval_Object = null;
            fixed (uint* pmajor = &major)
            fixed (uint* pminor = &minor)
            {
                retval_Object = GrdGetApiVersionInvoker.Invoke(new object[]{
                    new IntPtr(pmajor),
                    new IntPtr(pminor)
                });
            }
            // A UInt32 result becomes retval and OK; if the invoker instead yields a Status, that
            // status is returned; any other result is reported as MANAGE_ERROR.
            if (retval_Object is UInt32)
                retval = (UInt32)retval_Object;
            else if (retval_Object is Status)
                    return (Status)retval_Object;
                else return Status.MANAGE_ERROR;
            return Status.OK;
        }

        /// <summary>
        /// Turns a Status into readable text. Three wrapper-level codes get fixed English text
        /// without any native call; all other codes go to the library with a language id and a
        /// 1024-byte buffer.
        /// </summary>
        unsafe public static Status GrdGetErrorMessage(Status error, GrdLanguageId lang, out String message)
        {
            // These three early returns report OK, and they work even when no invoker can be
            // built, because nothing native is called.
            if (error == Status.FUNCTION_NOT_FOUND)
            {
                message = "Function not found";
                return Status.OK;
            }
            if (error == Status.DLL_NOT_FOUND)
            {
                message = "Library not found";
                return Status.OK;
            }
            if (error == Status.MANAGE_ERROR)
            {
                message = "Internal error";
                return Status.OK;
            }

            if (GrdGetErrorMessageInvoker == null)
                GrdGetErrorMessageInvoker = new PlatformInvoker("GrdGetErrorMessage", GrdDllName, typeof(Status), new Type[] { typeof(Int32), typeof(Int32), typeof(IntPtr), typeof(Int32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);


            // This is the text left in place if the library call fails; the returned status shows
            // the failure.
            message = "Unknown error";

            Status ret;
            // The buffer's length (1024) is passed to the library as its capacity; the text is
            // read back up to the first zero byte.
            byte[] message_buf = new byte[1024];
            fixed (byte* pMessage = message_buf)
            {
                ret = (Status) GrdGetErrorMessageInvoker.Invoke(new object[]{
                        (int)error, //GRD_ERROR
                        (int)lang, //GRD_LANGUAGE_ID
                        new IntPtr(pMessage), //char *
                        1024
                    });
                // 0 is Status.OK's numeric value, so the buffer is decoded only after a successful
                // call.
                if ((int)ret == 0) //GRD_OK
                {
                    message = GetStringFromByteArray(pMessage);
                }
                
            }
            return ret;
        }

        /// <summary>
        /// Gets license information for the whole host as a string, with optional visibility text
        /// and optional vendor codes. The library allocates the result, which is decoded and then
        /// freed.
        /// </summary>
        unsafe public static Status GrdGetLicenseInfo(String visibility, VendorCodes codes, out String licenses)
        {
            if (GrdGetLicenseInfoInvoker == null)
                GrdGetLicenseInfoInvoker = new PlatformInvoker("GrdGetLicenseInfo", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(IntPtr), typeof(byte**) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);


            licenses = null;
            // Without codes a zero pointer is sent, so null codes are allowed here, unlike in
            // Feature.Login and GrdSetDriverType.
            IntPtr vendorCodes = IntPtr.Zero;
            
            if (codes != null)
            {
                GrdVendorCodes rawCodes = GrdlicApi.getRawVendorCodes(codes);
                vendorCodes = new IntPtr(&rawCodes);
            }

            byte[] bVisibility = new byte[0];
            if (visibility != null)
                bVisibility = System.Text.Encoding.UTF8.GetBytes(visibility);

            byte* pLicenses;
            Status retCode;
            fixed (byte* pVisibility = bVisibility)
            retCode = (Status)GrdGetLicenseInfoInvoker.Invoke(new object[]{
                new IntPtr(pVisibility),
                vendorCodes,
                new IntPtr(&pLicenses)
            });
            

            if (retCode != Status.OK)
                return retCode;

            // Decoded before GrdFree releases the native buffer; on failure licenses stays null
            // and nothing is freed.
            licenses = GetStringFromByteArray(pLicenses);

            GrdlicApi.GrdFree(new IntPtr(pLicenses));

            return Status.OK;
        }

        /// <summary>
        /// Checks a signature against data and a public key. Each buffer is sent as a length
        /// followed by a pointer, in the order key, data, signature.
        /// </summary>
        unsafe public static Status GrdVerifyDigest(Byte[] publicKey, Byte[] data, Byte[] signResult)
        {
            if (GrdVerifyDigestInvoker == null)
                GrdVerifyDigestInvoker = new PlatformInvoker("GrdVerifyDigest", GrdDllName, typeof(Status), new Type[] { typeof(Int32), typeof(IntPtr), typeof(Int32), typeof(IntPtr), typeof(Int32), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

            // Each null input becomes an empty array, so it goes to the library as length 0 with a
            // null pointer.
            if (publicKey == null)
                publicKey = new Byte[0];
            if (data == null)
                data = new Byte[0];
            if (signResult == null)
                signResult = new Byte[0];

            fixed (byte* pPublicKey = publicKey)
            fixed (byte* pData = data)
            fixed (byte* pSignResult = signResult)
            return (Status)GrdVerifyDigestInvoker.Invoke(new object[]{
                publicKey.Length,
                new IntPtr(pPublicKey),
                data.Length,
                new IntPtr(pData),
                signResult.Length,
                new IntPtr(pSignResult)
            });
        }

        /// <summary>
        /// Sets the driver type for a dongle id, authorised by the vendor codes, which are required
        /// here.
        /// </summary>
        unsafe public static Status GrdSetDriverType(VendorCodes codes, UInt32 dongleId, UInt32 driverType)
        {
            if (GrdSetDriverTypeInvoker == null)
                GrdSetDriverTypeInvoker = new PlatformInvoker("GrdSetDriverType", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(UInt32), typeof(UInt32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

            // The address of rawCodes is passed below, so it must exist; null codes stop the call
            // before any native work.
            if (codes == null)
                return Status.INVALID_PARAMETER;

            GrdVendorCodes rawCodes = getRawVendorCodes(codes);

            return (Status)GrdSetDriverTypeInvoker.Invoke(new object[]{
                new IntPtr(&rawCodes),
                dongleId,
                driverType
            });
        }

        /// <summary>
        /// Hands a response blob to the library's install export as a pointer and length. A null
        /// blob is sent as length 0 with a null pointer.
        /// </summary>
        unsafe public static Status InstallLicense(Byte[] response)
        {
            if (GrdLicenseInstallInvoker == null)
                GrdLicenseInstallInvoker = new PlatformInvoker("GrdLicenseInstall", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(Int32) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

            if (response == null)
                response = new Byte[0];

            fixed (byte* pResponse = response)
            return (Status)GrdLicenseInstallInvoker.Invoke(new object[]{
                new IntPtr(pResponse),
                response.Length
            });
        }

        /// <summary>
        /// Releases a buffer allocated by the library. Every wrapper that receives a native pointer
        /// calls this after copying or decoding its contents.
        /// </summary>
        private static void GrdFree(IntPtr anyObjRef)
        {
            if (GrdFreeInvoker == null)
                GrdFreeInvoker = new PlatformInvoker("GrdFree", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);
            // The returned status is ignored, so a failed free is never reported to the caller.
            GrdFreeInvoker.Invoke(new object[]{
                anyObjRef
            });
        }

        /// <summary>
        /// Requests a time-limited license for a list of product and feature pairs, tied to a
        /// recipient's hardware fingerprint. The library returns the recipient license as an
        /// allocated blob, which is copied out and freed.
        /// </summary>
        unsafe public static Status GrdLicenseDetach(String visibility, GrdProductFeaturePair[] featuresList, UInt32 durationInSec, UInt16 concurrentResourceToConsume, String recipientHardwareFingerpint, out Byte[] recipientLicense)
        {
            if (GrdLicenseDetachInvoker == null)
                GrdLicenseDetachInvoker = new PlatformInvoker("GrdLicenseDetach", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(IntPtr), typeof(IntPtr), typeof(UInt32), typeof(UInt32), typeof(UInt16), typeof(IntPtr), typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);    

            recipientLicense = null;

            // An empty list is rejected because the pinning below takes the address of element 0,
            // which would throw on an empty array.
            if (featuresList == null || featuresList.Length == 0)
                return Status.INVALID_PARAMETER;

            Byte[] bVisibility = new byte[0];
            if (visibility != null)
                bVisibility = System.Text.Encoding.UTF8.GetBytes(visibility);

            uint recLicLen = 0;

            // The fingerprint string is UTF-8 encoded and sent as a pointer; a null fingerprint
            // throws here.
            Byte[] publicKey = System.Text.Encoding.UTF8.GetBytes(recipientHardwareFingerpint);

            // The public pair objects are copied into the internal struct type, so the array is a
            // contiguous block that the library can walk as count elements.
            GrdProductFeaturePairInternal[] internFeaturesList = new GrdProductFeaturePairInternal[featuresList.Length];
            for (int i = 0; i < featuresList.Length; i++)
            {
                internFeaturesList[i] = new GrdProductFeaturePairInternal(featuresList[i].productNumber, featuresList[i].featureNumber);
            }

            byte* pRecLic;
            Status status;
            // Pinning the first element pins the whole struct array, which is what the
            // pointer-plus-count argument needs.
            fixed (byte* pVisibility = bVisibility)
            fixed (byte* pPublicKey = publicKey)
            fixed (GrdProductFeaturePairInternal* pFeatures = &(internFeaturesList[0]))
            status = (Status)GrdLicenseDetachInvoker.Invoke(new object[]{
                new IntPtr(pVisibility),
                new IntPtr(pFeatures),
                (uint)featuresList.Length,
                durationInSec,
                concurrentResourceToConsume,
                new IntPtr(pPublicKey),
                new IntPtr(&pRecLic),
                new IntPtr(&recLicLen)
            });

            if (status != Status.OK)
                return status;

            // Same copy-then-free order as elsewhere; a returned length of 0 gives an empty array.
            recipientLicense = new Byte[(int)recLicLen];
            Marshal.Copy((IntPtr)pRecLic, recipientLicense, 0, recipientLicense.Length);

            GrdlicApi.GrdFree(new IntPtr(pRecLic));

            return Status.OK;
        }

        /// <summary>
        /// Produces a blob that returns a license id, taking it from a library-allocated buffer
        /// that is copied into licenseToReturn and then freed.
        /// </summary>
        unsafe public static Status GrdLicenseReturnToPool(UInt32 licenseId, out Byte[] licenseToReturn)
        {
            if (GrdLicenseReturnToPoolInvoker == null)
                GrdLicenseReturnToPoolInvoker = new PlatformInvoker("GrdLicenseReturnToPool", GrdDllName, typeof(Status), new Type[] { typeof(UInt32), typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

            licenseToReturn = null;

            uint licToReturnLen = 0;

            byte* pLicToReturn;
            Status status = (Status)GrdLicenseReturnToPoolInvoker.Invoke(new object[]{
                licenseId,
                new IntPtr(&pLicToReturn),
                new IntPtr(&licToReturnLen)
            });

            if (status != Status.OK)
                return status;

            licenseToReturn = new Byte[(int)licToReturnLen];
            Marshal.Copy((IntPtr)pLicToReturn, licenseToReturn, 0, licenseToReturn.Length);

            GrdlicApi.GrdFree(new IntPtr(pLicToReturn));

            return Status.OK;
        }

        /// <summary>
        /// Gets this host's fingerprint as a string through a library-allocated buffer. Here the
        /// output pointer is the first argument and visibility the second.
        /// </summary>
        unsafe public static Status GrdGetHostFingerprint(out String hostFingerprintJson, String visibility)
        {
            if (GrdGetHostFingerprintInvoker == null)
                GrdGetHostFingerprintInvoker = new PlatformInvoker("GrdGetHostFingerprint", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(IntPtr) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

            hostFingerprintJson = null;

            // Here a null visibility stays a null array, which fixed turns into a null pointer,
            // the same result the other methods get from an empty array.
            byte[] bVisibility = null;
            if (visibility != null)
                bVisibility = System.Text.Encoding.UTF8.GetBytes(visibility);

            byte* pHostFingerprintJson;
            Status status;
            // pHostFingerprintJson is a stack local, so its address is passed without pinning;
            // only the visibility bytes need fixed.
            fixed (byte* pVisibility = bVisibility)
            status = (Status)GrdGetHostFingerprintInvoker.Invoke(new object[]{
                new IntPtr(&pHostFingerprintJson),
                new IntPtr(pVisibility)
            });

            if (status != Status.OK)
                return status;

            hostFingerprintJson = GetStringFromByteArray(pHostFingerprintJson);

            GrdlicApi.GrdFree(new IntPtr(pHostFingerprintJson));

            return Status.OK;
        }

        /// <summary>
        /// Gets session information as a string, with optional visibility text and vendor codes; it
        /// follows the same pattern as GrdGetLicenseInfo, including a zero pointer when codes is
        /// null.
        /// </summary>
        unsafe public static Status GrdGetSessionInfo(String visibilityJson, VendorCodes codes, out String sessionInfoJsonArray)
        {        
            if (GrdGetSessionInfoInvoker == null)
                GrdGetSessionInfoInvoker = new PlatformInvoker("GrdGetSessionInfo", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(IntPtr), typeof(byte**) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);


            sessionInfoJsonArray = null;
            IntPtr vendorCodes = IntPtr.Zero;
            
            if (codes != null)
            {
                GrdVendorCodes rawCodes = GrdlicApi.getRawVendorCodes(codes);
                vendorCodes = new IntPtr(&rawCodes);
            }

            byte[] bVisibility = new byte[0];
            if (visibilityJson != null)
                bVisibility = System.Text.Encoding.UTF8.GetBytes(visibilityJson);

            byte* pSessionInfoJsonArray;
            Status retCode;
            fixed (byte* pVisibility = bVisibility)
            retCode = (Status)GrdGetSessionInfoInvoker.Invoke(new object[]{
                new IntPtr(pVisibility),
                vendorCodes,
                new IntPtr(&pSessionInfoJsonArray)
            });
            

            if (retCode != Status.OK)
                return retCode;

            sessionInfoJsonArray = GetStringFromByteArray(pSessionInfoJsonArray);

            GrdlicApi.GrdFree(new IntPtr(pSessionInfoJsonArray));

            return Status.OK;
        }

        /// <summary>
        /// Gets host information as a string for the given visibility text, using the
        /// decode-then-free pattern of the other string getters.
        /// </summary>
        unsafe public static Status GrdGetHostInfo(String visibilityJson, out String hostInfoJsonArray)
        {   
            if (GrdGetHostInfoInvoker == null)
                GrdGetHostInfoInvoker = new PlatformInvoker("GrdGetHostInfo", GrdDllName, typeof(Status), new Type[] { typeof(IntPtr), typeof(byte**) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

            hostInfoJsonArray = null;
            
            byte[] bVisibility = new byte[0];
            if (visibilityJson != null)
                bVisibility = System.Text.Encoding.UTF8.GetBytes(visibilityJson);

            byte* pHostInfoJsonArray;
            Status retCode;
            fixed (byte* pVisibility = bVisibility)
            retCode = (Status)GrdGetHostInfoInvoker.Invoke(new object[]{
                new IntPtr(pVisibility),
                new IntPtr(&pHostInfoJsonArray)
            });
            

            if (retCode != Status.OK)
                return retCode;

            hostInfoJsonArray = GetStringFromByteArray(pHostInfoJsonArray);

            GrdlicApi.GrdFree(new IntPtr(pHostInfoJsonArray));

            return Status.OK;
        }

        /// <summary>
        /// Takes no input and returns a library-allocated string, which is decoded and then freed;
        /// on failure the out string stays null.
        /// </summary>
        unsafe public static Status GrdGetOfflineLicenseUpdateConfirmationInfo(out String confirmationInfoJson)
        {   
            if (GrdGetOfflineLicenseUpdateConfirmationInfoInvoker == null)
                GrdGetOfflineLicenseUpdateConfirmationInfoInvoker = new PlatformInvoker("GrdGetOfflineLicenseUpdateConfirmationInfo", GrdDllName, typeof(Status), new Type[] { typeof(byte**) }, CallingConvention.Winapi, System.Runtime.InteropServices.CharSet.Auto);

            confirmationInfoJson = null;

            byte* pConfirmationInfoJson;
            Status retCode;

            retCode = (Status)GrdGetOfflineLicenseUpdateConfirmationInfoInvoker.Invoke(new object[]{
                new IntPtr(&pConfirmationInfoJson)});

            if (retCode != Status.OK)
                return retCode;

            confirmationInfoJson = GetStringFromByteArray(pConfirmationInfoJson);

            GrdlicApi.GrdFree(new IntPtr(pConfirmationInfoJson));

            return Status.OK;
        }
    }
}
