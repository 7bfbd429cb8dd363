using System;
using System.Runtime.InteropServices;

namespace grdlic
{
    // ----------------------------------------------
    // Structures declarations
    // ----------------------------------------------
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    unsafe public struct CustomerInfoRaw
    {
        /// <summary>
        /// Fixed byte buffers, so text must be encoded and truncated to fit; 64 bytes here.
        /// </summary>
        public fixed byte firstName[64];
        public fixed byte lastName[64];
        public fixed byte email[128];
        public fixed byte companyName[128];
        public fixed byte phone[32];
    }

    /// <summary>
    /// Pack = 1 fixes the size at 24 bytes (16+8).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    unsafe public struct GrdAesContextInternal
    {
        /// <summary>
        /// 16 bytes, one AES block.
        /// </summary>
        public fixed byte iv[16];
        public fixed byte inf[8];
    }

    // ----------------------------------------------
    // Enums declarations
    // ----------------------------------------------
    public enum GrdECC160 : int
    {
        /// <summary>
        /// Sizes in bytes; the public key is twice the private key, as is the digest to the
        /// message.
        /// </summary>
        PUBLIC_KEY_SIZE = 40,
        PRIVATE_KEY_SIZE = 20,
        DIGEST_SIZE = 40,
        MESSAGE_SIZE = 20
    };

    /// <summary>
    /// Mode bits share the value with option bits 0x100 and 0x200 that can be ORed in.
    /// </summary>
    [Flags]
    public enum FeatureEncryptMode : int
    {
        /// <summary>
        /// Zero, so ECB is the mode when no mode bit is set, and HasFlag(GRD_EM_ECB) is always
        /// true.
        /// </summary>
        GRD_EM_ECB = 0x00,      // Enables methods AES in mode "Electronic Code Book"
        GRD_EM_CBC = 0x01,      // Enables methods AES in mode "Cipher Block Chaining"
        GRD_EM_CFB = 0x02,      // Enables methods AES in mode "Cipher Feed Back"
        GRD_EM_OFB = 0x04,      // Enables methods AES in mode "Output Feed Back"
        /// <summary>
        /// 0x100 and above lie clear of the mode bits, so options and a mode combine without
        /// overlap.
        /// </summary>
        GRD_NO_COUNTER_DECREMENT = 0x100,  // Session does not reduce overall software runs counter
        GRD_SOFTWARE_ACCELERATION = 0x200   // grdEncrypt/grdDecrypt uses software method AES calculation instead of hardware AES calculation in dongle
    }

    public enum GrdLanguageId : int
    {
        GRD_LANG_EN = 0,    // English
        GRD_LANG_RU,        // Russian
    }

    public enum GrdMemoryWriteMode : int
    {
        GRD_WRITE_MODE_MOV = 0,  // Memory is being rewritten with given data block (replaced)
        GRD_WRITE_MODE_XOR       // Memory is being logically masked (using XOR) with given data block
    }

    public enum GrdDriverType : int
    {
        GRD_DRIVER_TYPE_NONE = 0,   // Driver not installed
        GRD_DRIVER_TYPE_HID,        // HID driver installed
        GRD_DRIVER_TYPE_WINUSB,     // WinUSB driver installed
        GRD_DRIVER_TYPE_VENDOR      // Vendor USB driver installed
    }

    /// <summary>
    /// Flags, so LOCAL and REMOTE may both be set at once.
    /// </summary>
    [Flags]
    public enum RemoteMode : int
    {
        LOCAL =              0x1,   // License Manager Service is being used in local mode
        REMOTE =             0x2    // License Manager Service is being used in remote mode
    }

    /// <summary>
    /// Flags, so a value may carry more than one model bit.
    /// </summary>
    [Flags]
    public enum DongleModel : int
    {
        SIGN = 0x80,        // Sign dongle
        CODE = 0x100,       // Code dongle
        DL = 0x400          // Daylock dongle
    }

    // ----------------------------------------------
    // Status declarations
    // ----------------------------------------------
    public enum Status : int
    {
        OK = 0,
        INVALID_HANDLE = 1,
        FEATURE_NOT_FOUND = 2,
        FEATURE_RESOURCE_EXHAUST = 3,
        INVALID_FEATURE = 4,
        INVALID_SERIAL_NUMBER = 5,
        INVALID_LICENSE = 6,
        LICENSE_NOT_ACTIVATED = 7,
        LICENSE_ALREADY_ACTIVATED = 8,
        GET_HARDWARE_ID_ERROR = 9,
        NOT_ENOUGH_HARWARE_TO_BIND = 10,
        /// <summary>
        /// No member has value 11.
        /// </summary>
        REQUEST_FAILED = 12,
        GET_RESPONSE_FAILED = 13,
        SERVER_NOT_FOUND = 14,
        INCORRECT_RESPONSE_DATA = 15,
        FILE_CREATION_ERROR = 16,
        SERIAL_NUMBER_RESOURCE_EXHAUSTED = 17,
        NO_UPDATES_AVAILABLE = 18,
        ACTIVATION_NOT_AVAILABLE = 19,
        NO_CUSTOMER_SPECIFIED = 20,
        CAN_NOT_ACTIVATE_NON_DEMO_LICENSE = 21,
        OUTDATED_API_VERSION = 22,
        INVALID_PARAMETER = 23,
        BUFFER_TOO_SMALL = 24,
        INTERNAL_ERROR = 25,
        LICENSE_IS_BANNED = 26,
        NO_LICENSE_AVAILABLE = 27,
        FEATURE_RUNCOUNTER_EXHAUST = 28,
        FEATURE_EXPIRED = 29,
        INVALID_PUBLIC_KEY = 30,
        NO_SERVICE = 31,
        UNABLE_SEND_REQUEST_TO_ADMIN_RUNTIME = 32,
        DONGLE_NOT_FOUND = 33,
        NO_RESULTS_FOUND = 34,
        INVALID_DIGEST = 35,
        FEATURE_INACTIVE = 36,
        MEMORY_OUT_OF_RANGE = 37,
        ACCESS_DENIED = 38,
        NUMBER_ATTEMPTS_EXHAUSTED = 39,
        SERIAL_NUMBER_NOT_FOUND = 40,
        INVALID_MEMORY = 41,
        VIRTUAL_ENVIRONMENT_DETECTED = 42,
        REMOTE_DESKTOP_DETECTED = 43,
        OUTDATED_GCC_VERSION = 44,
        REHOST_IS_NOT_ALLOWED = 45,
        STORAGE_CORRUPTED = 46,
        STORAGE_ID_MISMATCH = 47,
        INVALID_UPDATE_OR_ALREADY_INSTALLED = 48,
        INVALID_REHOST_DATA = 49,
        HARDWARE_ID_MISMATCH = 50,
        REACTIVATION_IS_NOT_ALLOWED = 51,
        RECIPIENT_HAS_THE_SAME_LICENSE = 52,
        CAN_NOT_DETACH_SOME_FEATURES = 53,
        CANCEL_PREVIOUS_DETACH_REQUIRED = 54,
        DETACHED_LICENSE_EXPIRED = 55,
        DETACHED_LICENSE_NOT_FOUND = 56,
        DETACH_FORBIDDEN_BY_GCC = 57,
        TRIAL_LICENSE_EXPIRED = 58,
        OPERATION_IS_NOT_ALLOWED = 59,
        RTC_ERROR = 60,
        DONGLE_IS_NOT_SUITABLE_FOR_LICENSE = 61,
        LICENSE_FORBIDDEN_BY_ADMIN_RUNTIME = 62,
        MEMORY_ALLOCATION_ERROR = 63,
        STORAGE_ACCESS_DENIED = 64,
        NO_LICENSE_ACTIVATION_FOUND_FOR_DEVICE = 65,
        NO_STORAGE_FOUND = 66,
        INVALID_EXTENDED_DATA_FOR_LICENSE = 67,
        INTERNAL_LICENSE_ID_MISMATCH = 68,
        OLD_DETACHED_LICENSE_SPECIFIED = 69,
        INVALID_DETACHED_LICENSE_SPECIFIED = 70,
        DL_STORAGE_SPACE_IS_OVER = 71,
        LICENSE_CONTAINER_MISSED_OR_NOT_INSTALLED = 72,
        MEMORY_ITEM_NOT_FOUND = 73,
        FILE_LOCKED_BY_ANOTHER_PROCESS = 74,
        FILE_ACCESS_DENIED = 75,
        FILE_HANDLING_ERROR = 76,
        DISK_SPACE_IS_OVER = 77,
        OUTDATED_SESSION_DETECTED = 78,

        // Manage-related errors
        FUNCTION_NOT_FOUND = 0x70000000,
        DLL_NOT_FOUND = 0x70000001,
        MANAGE_ERROR = 0x70000002
    };

    // ----------------------------------------------
    // Handle declarations
    // ----------------------------------------------

    public enum HandleValue : uint
    {
        /// <summary>
        /// All 32 bits set, the uint form of -1.
        /// </summary>
        INVALID = 4294967295
    };

    /// <summary>
    /// Zero means no error bits set; the rest are flags that can be set together.
    /// </summary>
    [Flags]
    public enum GrdFirmwareState : int
    {
        GRD_FIRMWARE_STATE_OK = 0x00,
        GRD_FIRMWARE_STATE_CRC_ERROR = 0x01,
        GRD_REMOTE_UPDATE_MODE_ON = 0x02,
        GRD_FIRMWARE_STATE_TIMER_FREQUENCY_ERROR = 0x04,
        GRD_FIRMWARE_STATE_TIMER_INTEGRITY_ERROR = 0x08,
        GRD_FIRMWARE_STATE_TIMER_BATTERY_ERROR = 0x10
    }
}
